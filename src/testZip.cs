/*
 * Decompress reads the zip as a stream, entry by entry, and writes each entry under
 * persistentDataPath; compressFunc and decompressFunc each pack or unpack the same zip in one
 * blocking FastZip call.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Unpacks the downloaded resource zip into persistentDataPath, one entry a frame with progress on the loading bar,
/// then marks it unpacked and goes on to the config files.
/// </summary>
public class testZip : MonoBehaviour {

	string ZipPath {
		get { return Application.persistentDataPath + "/DRARITECRescrouse.zip"; }
	}

	public void DecompressAsync() {
		StartCoroutine(Decompress());
	}

	IEnumerator Decompress() {
		GameLoadingSceneModel loadingModel = GetComponent<GameLoadingSceneModel>();
		ZipEntry entry;
		long done = 0;
		long total = new FileInfo(ZipPath).Length;
		using (ZipInputStream zis = new ZipInputStream(File.OpenRead(ZipPath))) {
			while ((entry = zis.GetNextEntry()) != null) {
				Extract(zis, entry);
				// The bar grows by each entry's compressed size against the whole file, and the
				// file also holds headers, so the last value stays below 1.
				done += entry.CompressedSize;
				loadingModel.bar.value = (float)done / total;
				loadingModel.percentText.text = (int)(loadingModel.bar.value * 100) + "%";
				yield return null;
			}
		}
		Debug.Log("unzipped " + ZipPath);
		// The flag is set only after the last entry, so a run that stops partway leaves it unset.
		PlayerPrefs.SetInt("decompressed", 1);
		loadingModel.checkFileVersion();
	}

	void Extract(ZipInputStream zis, ZipEntry entry) {
		string path = Path.Combine(Application.persistentDataPath, entry.Name);
		if (entry.IsDirectory) {
			Directory.CreateDirectory(path);
			return;
		}
		// Parent folders are created here because a file entry can come before its directory
		// entry, or without one.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (FileStream fs = File.Create(path)) {
			zis.CopyTo(fs);
		}
	}

	public void compressFunc() {
		new FastZip().CreateZip(ZipPath, Application.persistentDataPath, true, "/(AudioBgm|DRARITECRescrouse|DTIRescrouse)/");
	}

	public void decompressFunc() {
		new FastZip().ExtractZip(ZipPath, Application.persistentDataPath, null);
	}
}
