/*
 * Starts downloading url, passing 0 as the second argument of the base StartDownload.
 */
using System;

public class VersionDownloadController : AbstractDownloadController {

	public void StartDownload(String url) {
		StartDownload(url, 0);
	}
}
