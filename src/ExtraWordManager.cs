using System;
using System.Linq;
using System.IO;
using UnityEngine;
using SQLite4Unity3d;

#if UNITY_EDITOR
using UnityEditor;
#endif

#if UNITY_ANDROID
using System.Security.Cryptography;
#endif

public class ExtraWordManager : MonoBehaviour
{
	public static ExtraWordManager instance;
	public static SQLiteConnection _connection;

	public void Initialize ()
	{
		instance = this;
		LoadDataBase ("extra-words.db");
	}

	public void LoadDataBase (string DatabaseName)
	{
		Debug.Log ("Loading database:" + DatabaseName);

		if (_connection != null) {
			_connection.Close ();
			_connection = null;
		}

		var filepath = String.Format ("{0}/{1}", Application.persistentDataPath, DatabaseName);

		if (!File.Exists (filepath)) {

			Debug.Log ("Database not in Persistent path");


			//Android need to use WWW 
			using var loadDb = new WWW ("jar:file://" + Application.dataPath + "!/assets/" + DatabaseName);// this is the path to the streamingAssets in android

			while (!loadDb.isDone) {
			}
			// A failed load saves and opens nothing, so the next start copies the database again
			if (loadDb.error != null) {
				return;
			}
			// then save to Application.persistentDataPath
			File.WriteAllBytes (filepath, loadDb.bytes);


			Debug.Log ("Database written");
		} 


		_connection = new SQLiteConnection (filepath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
		Debug.Log ("Final PATH: " + filepath);
	}

	public void CreateTestDataBase ()
	{
		Debug.Log ("Creating test db...");

		LoadDataBase ("tempDatabase.db");

		if (_connection != null) {
			_connection.DropTable<ExtraWordClass> ();
			_connection.CreateTable<ExtraWordClass> ();

			int elements = 200;
			for (int i = 0; i < elements; i++) {
				ExtraWordClass ewc = new ExtraWordClass ();
				ewc.Id = 1;
				ewc.Word = "Opa";
				ewc.isLocked = 0;
				_connection.Insert (ewc);
			}
		} else {
			Debug.LogWarning ("_connection is null");
		}
	}

	public enum SearchWordResponses
	{
		NotFounded,
		Founded,
		Repeated
	}

	public SearchWordResponses SearchForExtraWord (string wordToSearch)
	{
		if (_connection == null) {
			Debug.LogWarning ("SQLite connection is null!!");
			return SearchWordResponses.NotFounded;
		}

		SearchWordResponses response = SearchWordResponses.NotFounded;

		ExtraWordClass ewc = _connection.Table<ExtraWordClass> ().Where (x => x.Word.ToLower () == wordToSearch.ToLower ()).FirstOrDefault ();

		if (ewc == null) {
			Debug.Log ("Searching for extra word: " + wordToSearch + " >> empty");
		} else {
			if (PlayerPrefs.HasKey ("extraword_" + wordToSearch)) {
				Debug.Log ("Searching for extra word: " + wordToSearch + " >> already founded from player prefs");
				response = SearchWordResponses.Repeated;
			} else {
				if (ewc.isLocked == 0) {
					ewc.isLocked = 1;
					_connection.Update (ewc);
					Debug.Log ("Searching for extra word: " + wordToSearch + " >> ok");
					response = SearchWordResponses.Founded;
					PlayerPrefs.SetInt ("extraword_" + wordToSearch, 1);
				} else {
					Debug.Log ("Searching for extra word: " + wordToSearch + " >> already founded");
					response = SearchWordResponses.Repeated;
				}
			}
		}
		return response;
	}

	public void SearchForExtraWordString (string wordToSearch)
	{
		if (_connection == null) {
			Debug.LogWarning ("SQLite connection is null!!");
			return;
		}
		
		SearchWordResponses response = SearchWordResponses.NotFounded;

		ExtraWordClass ewc = _connection.Table<ExtraWordClass> ().Where (x => x.Word.ToLower () == wordToSearch.ToLower ()).FirstOrDefault ();

		if (ewc == null) {
			Debug.Log ("Searching for extra word: " + wordToSearch + " >> empty");
		} else {
			if (ewc.isLocked == 0) {
				ewc.isLocked = 1;
				_connection.Update (ewc);
				Debug.Log ("Searching for extra word: " + wordToSearch + " >> ok");
				response = SearchWordResponses.Founded;
			} else {
				Debug.Log ("Searching for extra word: " + wordToSearch + " >> already founded");
				response = SearchWordResponses.Repeated;
			}
		}
	}
	    
}
