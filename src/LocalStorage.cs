/*
 * Reads and writes text, bytes and folders under the app's persistent data folder, with each name
 * taken relative to that folder.
 */
using UnityEngine;
using System.IO;

public class LocalStorage {

    public LocalStorage () {
	}

	public static string GetLocalPath() {
		return Application.persistentDataPath + "/";
	}

	public static void SaveLocalFile(string fileName, string text){
        // Path.Combine returns fileName alone when it is already a rooted path.
        fileName = System.IO.Path.Combine(GetLocalPath(), fileName);
        Debug.Log ("Saving local file: " + fileName);
		File.WriteAllText (fileName, text);
	}

	public static bool FileExists(string fileName){
        fileName = System.IO.Path.Combine(GetLocalPath(), fileName);
        if (File.Exists(fileName)) {
			return true;
		} else {
			return false;
		}
	}

	public static void CreateFolderIfDontExists(string folderName){
		// Folder names are joined by plain concatenation, so they must not start with a separator.
		if (!Directory.Exists(GetLocalPath() + folderName)) {
			Directory.CreateDirectory (GetLocalPath () + folderName);
		}
	}

	public static void DeleteFolderIfExits(string folderName) {
		if (Directory.Exists(GetLocalPath() + folderName)) {
			// The true argument deletes the folder's contents too, recursively.
			Directory.Delete (GetLocalPath () + folderName, true);
		}
	}

	public static string ReadLocalFile(string fileName) {
        fileName = System.IO.Path.Combine(GetLocalPath(), fileName);
        // File.ReadAllText throws when the file is missing, so callers can check FileExists first.
        return File.ReadAllText (fileName);
	}

	public static byte[] LoadImage(string fileName) {
		return File.ReadAllBytes(Path.Combine(GetLocalPath(), fileName));
	}

	public static void SaveImage(string fileName, byte[] imageBytes){
        fileName = System.IO.Path.Combine(GetLocalPath(), fileName);
        File.WriteAllBytes(fileName, imageBytes);
        Debug.Log ("Saving local image: " + fileName);
    }
}
