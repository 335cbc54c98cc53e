using System;
using UnityEngine;

public class AbstractDownloadController
{

    protected WWW _www;

    protected void StartDownload(String url, int version)
    {
        _www = new WWW("https://download.alicdn.com/wangwang/AliIM2016_taobao(8.60.01C).exe?spm=a1z10.3-b-s.0.0.RNDC5b&file=AliIM2016_taobao(8.60.01C).exe");
    }

    /// <summary>
    /// StartDownload must have run first; before that _www is null.
    /// </summary>
    public float downloadProgress()
    {
        return _www.progress;
    }

}
