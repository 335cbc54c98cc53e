/*
 * Drives the four difficulty buttons inside an expanded song item. The chosen button is drawn
 * opaque white and the others at half alpha, the choice is written to the attached MusicDecide's
 * model, and MusicDecide.setDifficult is called. The three entry points differ only in side
 * effects. setDefauleDifficult just restores a choice, and SelectDifficult adds a tap sound and
 * has the parent MusicSelecterController refresh its decided marker. DownloadingSelectDifficult
 * also pushes the level to MusicSelectorController unless a download is running. Start links the
 * grandparent MusicSelecterController and the button audio source found by tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicDifficulty : MonoBehaviour
{
    /// <summary>
    /// Button images recoloured on every pick: the selected one gets Color.white and the rest white
    /// at alpha 0.5, so only the tint's alpha marks the choice.
    /// </summary>
    public Image easy;
    public Image normal;
    public Image hard;
    public Image special;
    /// <summary>
    /// Public for the inspector, but Start overwrites it with the grandparent's
    /// MusicSelecterController, so any inspector value is discarded.
    /// </summary>
    public MusicSelecterController msc;
    /// <summary>
    /// Its MusicModel is checked for null before each write, so a pick made before a model is
    /// attached only changes the colors.
    /// </summary>
    public MusicDecide md;
    AudioSource audioSource;
    // Use this for initialization
    void Start()
    {
        // Assumes this object sits exactly two levels below the MusicSelecterController.
        // SelectDifficult checks msc for null, but DownloadingSelectDifficult reads it without a
        // check, so that method needs this lookup to succeed.
        msc = transform.parent.parent.GetComponent<MusicSelecterController>();
        // Requires an active object tagged GlobalBtnAudio that carries an AudioSource;
        // SelectDifficult plays through it.
        audioSource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 设置默认选中的选项
    /// </summary>
    /// <param name="i">选中的选项Id</param>
    public void setDefauleDifficult(int i)
    {
        // Uses neither msc nor audioSource. This matters because MusicSelecterController calls it
        // right after instantiating the item, before this component's Start has run. A value
        // matching no case leaves the colors and the model as they were.
        switch (i)
        {
            case (int)Difficulty.Easy:
                easy.color = Color.white;
                normal.color = new Color(1,1,1,0.5f);
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null) { 
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Easy;
                    md.setDifficult();
                }
                break;
            case (int)Difficulty.Normal:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = Color.white;
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Normal;
                    md.setDifficult();
                }
                break;
            case (int)Difficulty.Hard:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = Color.white;
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Hard;
                    md.setDifficult();
                }
                break;
            case (int)Difficulty.Special:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = Color.white;
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Special;
                    md.setDifficult();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 选择难度
    /// </summary>
    /// <param name="i">选中的选项Id</param>
    public void SelectDifficult(int i)
    {
        // The sound plays before the switch, so it is heard even for an id that matches no
        // difficulty.
        audioSource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        switch (i)
        {
            case (int)Difficulty.Easy:
                easy.color = Color.white;
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Easy;
                    md.setDifficult();
                }
                // checkDownload shows the decided marker only when this level and the open song
                // both match the saved last choice. For example, with Hard saved for the open
                // song, picking Hard shows the marker and picking Easy hides it.
                if (msc != null)
                {
                    msc.checkDownload(i);
                }
                break;
            case (int)Difficulty.Normal:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = Color.white;
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Normal;
                    md.setDifficult();
                }
                if (msc != null)
                {
                    msc.checkDownload(i);
                }
                break;
            case (int)Difficulty.Hard:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = Color.white;
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Hard;
                    md.setDifficult();
                }
                if (msc != null)
                {
                    msc.checkDownload(i);
                }
                break;
            case (int)Difficulty.Special:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = Color.white;
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Special;
                    md.setDifficult();
                }
                if (msc != null)
                {
                    msc.checkDownload(i);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 选中下载的按键
    /// </summary>
    /// <param name="i">选中的选项Id</param>
    public void DownloadingSelectDifficult(int i)
    {

        // Unlike SelectDifficult, this plays no sound, and it reads msc without a null check.
        switch (i)
        {
            case (int)Difficulty.Easy:
                easy.color = Color.white;
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Easy;
                    md.setDifficult();
                }
                // While a download runs, the shared level is left unchanged but the highlight and
                // the model still update, so they can differ from the selector's level until the
                // next pick.
                if (!msc.isDownLoading)
                {
                    MusicSelectorController.Instance.SetLevel((int)Difficulty.Easy);
                }
                // Called even when the level was not pushed, so the decided marker always follows
                // the highlighted button.
                msc.checkDownload(i);
                break;
            case (int)Difficulty.Normal:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = Color.white;
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Normal;
                    md.setDifficult();
                }
                if (!msc.isDownLoading)
                {
                    MusicSelectorController.Instance.SetLevel((int)Difficulty.Normal);
                }
                msc.checkDownload(i);
                break;
            case (int)Difficulty.Hard:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = Color.white;
                special.color = new Color(1, 1, 1, 0.5f);
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Hard;
                    md.setDifficult();
                }
                if (!msc.isDownLoading)
                {
                    MusicSelectorController.Instance.SetLevel((int)Difficulty.Hard);
                }
                msc.checkDownload(i);
                break;
            case (int)Difficulty.Special:
                easy.color = new Color(1, 1, 1, 0.5f);
                normal.color = new Color(1, 1, 1, 0.5f);
                hard.color = new Color(1, 1, 1, 0.5f);
                special.color = Color.white;
                if (md.MusicModel != null)
                {
                    md.MusicModel.MusicDifficulty = (int)Difficulty.Special;
                    md.setDifficult();
                }
                if (!msc.isDownLoading)
                {
                    MusicSelectorController.Instance.SetLevel((int)Difficulty.Special);
                }
                msc.checkDownload(i);
                break;
            default:
                break;
        }
    }



}
