/*
 * Holds one gift message as plain mutable fields behind matching get/set properties, with no
 * validation or other logic. Two constructors fill it. The shorter one leaves the reward fields at
 * their defaults. The longer one also sets item, cp and points. The creation date stays a string,
 * and the read and received states stay ints, so any parsing or range checking is left to callers.
 */
using System;
using UnityEngine;

    public class GiftInfoModel{
        private int messageId;
	    private int memberId ;
        private String messageTittle ;
	    private String messageContent ;
	    private String pictureUrl;
	    private String type ;
	    private int genre;
	    /// <summary>
	    /// Stored exactly as the caller passes it: nothing here parses or checks its format.
	    /// </summary>
	    private String createDt;
	    private int isRead ;
        /// <summary>
        /// Kept as an int flag like isRead.
        /// </summary>
        private int isReceived ;

        /// <summary>
        /// Only the thirteen-argument constructor or the setters fill these three. After the
        /// ten-argument constructor, Item is null and Cp and Points are 0. A record built that way
        /// then looks the same as one built with a zero reward.
        /// </summary>
        private String item;
        private int cp;
        private int points;

        /// <summary>
        /// Ten-argument form: copies the arguments one to one, in declaration order, and leaves the
        /// reward fields untouched.
        /// </summary>
        public GiftInfoModel(int _messageId,int _memberId,String _messageTittle,String _messageContent,
        String _pictureUrl,String _type, int _genre,String _createDt,int _isRead,int _isReceived)
        {
            this.messageId = _messageId;
            this.memberId = _memberId;
            this.messageTittle = _messageTittle;
            this.messageContent = _messageContent;
            this.pictureUrl = _pictureUrl;
            this.type = _type;
            this.genre = _genre;
            this.createDt = _createDt;
            this.isRead = _isRead;
            this.isReceived = _isReceived;
        }

        /// <summary>
        /// Repeats the ten assignments of the shorter constructor and then adds the three reward
        /// values. If a shared field changes, both constructors need the same change.
        /// </summary>
        public GiftInfoModel(int _messageId,int _memberId,String _messageTittle,String _messageContent,
        String _pictureUrl,String _type, int _genre,String _createDt,int _isRead,int _isReceived,
        String _item, int _cp, int _points)
        {
            this.messageId = _messageId;
            this.memberId = _memberId;
            this.messageTittle = _messageTittle;
            this.messageContent = _messageContent;
            this.pictureUrl = _pictureUrl;
            this.type = _type;
            this.genre = _genre;
            this.createDt = _createDt;
            this.isRead = _isRead;
            this.isReceived = _isReceived;
            this.item = _item;
            this.cp = _cp;
            this.points = _points;
        }
        public int MessageId
        {
            get
            {
                return this.messageId;
            }
            set
            {
                this.messageId = value;
            }
        }
        public int MemberId
        {
            get
            {
                return this.memberId;
            }
            set
            {
                this.memberId = value;
            }
        }
        public String MessageTittle
        {
            get
            {
                return this.messageTittle;
            }
            set
            {
                this.messageTittle = value;
            }
        }
        public String MessageContent
        {
            get
            {
                return this.messageContent;
            }
            set
            {
                this.messageContent = value;
            }
        }
        public String PictureUrl
        {
            get
            {
                return this.pictureUrl;
            }
            set
            {
                this.pictureUrl = value;
            }
        }
        public String Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }
        public int Genre
        {
            get
            {
                return this.genre;
            }
            set
            {
                this.genre = value;
            }
        }
        public String CreateDt
        {
            get
            {
                return this.createDt;
            }
            set
            {
                this.createDt = value;
            }
        }
        /// <summary>
        /// Any int is accepted, since no range or 0/1 check is made here or in the constructors.
        /// </summary>
        public int IsRead
        {
            get
            {
                return this.isRead;
            }
            set
            {
                this.isRead = value;
            }
        }
        public int IsReceived
        {
            get
            {
                return this.isReceived;
            }
            set
            {
                this.isReceived = value;
            }
        }
        public String Item
        {
            get
            {
                return this.item;
            }
            set
            {
                this.item = value;
            }
        }
        public int Cp
        {
            get
            {
                return this.cp;
            }
            set
            {
                this.cp = value;
            }
        }
        public int Points
        {
            get
            {
                return this.points;
            }
            set
            {
                this.points = value;
            }
        }
    }
