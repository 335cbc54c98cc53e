/*
 * Fills one leaderboard row from a RankModel. Assigning the RankModel property does all of the
 * drawing. Ranks 1, 2 and 3 get an orange tint that grows lighter from first to third, white
 * outlines on the name and score texts, and a medal sprite in place of the rank number. Every
 * other rank gets the normal sprite and the number as text. Rows tagged "myrank" then always go
 * back to the plain number, even for the top three. Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排名列表点击 
/// </summary>
public class ClickRanking : MonoBehaviour
{

    /// <summary>
    /// Backing field, written only through the RankModel setter, which also redraws the row.
    /// </summary>
    private RankModel rankModel;

    public Image rankImage;

    public Text rankCountText;

    public Text nameText;

    //前面排名
    public Text scorPreText;

    public Text scoreLastText;

    //前缀
    public Text qianzhuiText;

    /// <summary>
    /// 数字1
    /// </summary>
    public Sprite numone;

    /// <summary>
    /// 数字2
    /// </summary>
    public Sprite numtwo;

    /// <summary>
    /// 数字3
    /// </summary>
    public Sprite numthree;

    /// <summary>
    /// 普通的排名
    /// </summary>
    public Sprite normal;

    //空的图片，给我的排名用的，有可能有头像
    public Image heroImage;

    /// <summary>
    /// Only the top-three branches write colours and outlines, so any other rank keeps the colours
    /// the texts already had.
    /// </summary>
    public RankModel RankModel
    {
        set
        {
            this.rankModel = value;

            // Ranking is compared exactly with 1, 2 and 3; any other value, including 0, takes the
            // last branch.
            if (rankModel.Ranking == 1)
            {
                // Color takes channels from 0 to 1, so each byte value is divided by 255; for
                // example, 104/255 ≈ 0.41 for green.
                scorPreText.color = nameText.color = new Color(255f / 255, 104f / 255, 37f / 255, 255f / 255);

                // GetComponents returns every Outline on the object and each one is recoloured;
                // with none, the loop is skipped.
                Outline[] outline = nameText.gameObject.GetComponents<Outline>();
                foreach (Outline item in outline)
                {
                    item.effectColor = Color.white;
                }

                outline = scorPreText.gameObject.GetComponents<Outline>();
                foreach (Outline item in outline)
                {
                    item.effectColor = Color.white;
                }



                rankImage.sprite = numone;
                //排名罩住 显示的是图片
                rankCountText.enabled = false;

            }
            else if (rankModel.Ranking == 2)
            {
                scorPreText.color = nameText.color = new Color(255f / 255, 122f / 255, 50f / 255, 255f / 255);
                Outline[] outline = nameText.gameObject.GetComponents<Outline>();
                foreach (Outline item in outline)
                {
                    item.effectColor = Color.white;
                }

                outline = scorPreText.gameObject.GetComponents<Outline>();
                foreach (Outline item in outline)
                {
                    item.effectColor = Color.white;
                }
                rankImage.sprite = numtwo;
                //排名罩住 显示的是图片
                rankCountText.enabled = false;
            }
            else if (rankModel.Ranking == 3)
            {
                scorPreText.color = nameText.color = new Color(255f / 255, 142f / 255, 54f / 255, 255f / 255);
                Outline[] outline = nameText.gameObject.GetComponents<Outline>();
                foreach (Outline item in outline)
                {
                    item.effectColor = Color.white;
                }

                outline = scorPreText.gameObject.GetComponents<Outline>();
                foreach (Outline item in outline)
                {
                    item.effectColor = Color.white;
                }
                rankImage.sprite = numthree;
                //排名罩住 显示的是图片
                rankCountText.enabled = false;
            }
            else
            {
                // Re-enabled, and the medal swapped back, because an earlier top-three assignment
                // to this row may have hidden it.
                rankCountText.enabled = true;
                rankImage.sprite = normal;
                //排名Text的
                rankCountText.text = rankModel.Ranking.ToString();
            }

            //名字
            nameText.text = rankModel.PlayerName;

            // This runs after the rank branches, so the player's own row keeps the orange tint but
            // shows the number with the normal sprite.
            if (this.gameObject.tag == "myrank")
            {
                rankCountText.enabled = true;
                rankCountText.text = rankModel.Ranking.ToString();
                rankImage.sprite = normal;
            }

            // The score is written for every rank, after any override for the player's own row.
            scorPreText.text = rankModel.Score.ToString();
        }

        get
        {
            return this.rankModel;
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
