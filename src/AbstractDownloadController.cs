/*
 * Starts a WWW download and reports its progress; downloadProgress needs StartDownload to have run
 * first.
 */
using System;
using UnityEngine;

public class AbstractDownloadController
{

    protected WWW _www;

    protected void StartDownload(String url, int version)
    {
        _www = new WWW(url);
    }

    public float downloadProgress()
    {
        return _www.progress;
    }

}
