/*
 * Compares the local bundle files of one version against the size and CRC32 stored in a SQLite
 * source table. Check only logs each mismatch, with an SQL UPDATE that would make the row match
 * the file as found; CheckAndRecovery downloads each mismatched file again, overwrites it and
 * checks the new bytes. The platform and subtarget set in the static constructor select the
 * version row and shape the download path.
 */
using LitJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class ResourceChecker :MonoBehaviour
{
	const string SourceFileTable = "aSource";
	const string VersionTable = "aVersion";
	public static aPlatform mMainPlatform;
	public static aSubTarget mSubTarget;
	
	static ResourceChecker()
	{
		mMainPlatform = aPlatform.Android;
		mSubTarget = PatchManager.SubTargetSupport();
	}
	
	public static int GetVersionId(string libraryPath, string databasePath)
	{
		SqliteDatabase db = new SqliteDatabase(databasePath);
		db.Open();
		 
		// Picks the row matching the static platform and subtarget.
		aVersion version = db.ExecuteQueryObject<aVersion>(string.Format("SELECT * FROM `{0}` WHERE `Platform` = {1} and `SubTarget` = {2}", VersionTable, (int)mMainPlatform, (int)mSubTarget),
			VersionTable);
		db.Close();
		return version.Id;
	}
	
	// The source rows of one version, as both checks read them.
	static object[] ReadSourceFiles(SqliteDatabase db, int versionId)
	{
		return db.ExecuteQueryArray(string.Format("SELECT * FROM `{0}` WHERE `VersionId` = {1} and `State` <> 4",
			SourceFileTable, versionId), typeof(aFile), SourceFileTable);
	}
	
	public static void Check(string libraryPath, string databasePath, int versionId, Action<float, aFile, int> listener)
	{
		SqliteDatabase db = new SqliteDatabase(databasePath);
		db.Open();
		
		object[] files = ReadSourceFiles(db, versionId);
		
		db.Close();
		
		int failCount = 0;
		int serial = 0;
		Debug.Log("Check start");
		foreach(aFile file in files)
		{
			// Progress is reported before each file is checked: the third of 12 files gives 0.25,
			// with the fail count as it stood before this file.
			if( listener != null) listener((float)++serial/(float)files.Length, file, failCount);
		
			uint crc32 = 0;
			string filePath = libraryPath + file.path;
			uint size = 0;
			try{
				size = AssetBundleCommon.FileChecksums(filePath, out crc32); // LZ4(Lz4도 Crc가 적용됨)
			} catch {
				// A missing or unreadable file counts as size 0 and CRC 0, so it fails unless the
				// row also holds zeros.
				crc32 = size = 0;
			}
			
			if(file.Size != size || (uint)file.Crc32 != crc32)
			{
				Debug.LogError(string.Format("'{0}({1},{2},{3})' file check error!", file.FileName, file.UUID, size, crc32));
				Debug.LogError(string.Format("UPDATE aSource SET Size = {0}, PackedSize = {0}, Crc32 = {1} WHERE UUID = '{2}' AND VersionId = {3};",
					size, crc32, file.UUID, versionId));
				failCount++;
			}
		}
		Debug.Log("Check Finish");
	}
	
	/// <summary>
	/// Coroutine that re-downloads every file whose size or CRC differs from the table. Unlike
	/// Check, this looks up the current version itself and reads only its rows.
	/// </summary>
	public IEnumerator CheckAndRecovery(string libraryPath, string databasePath, string url, Action<float, aFile, int, int> listener)
	{
		url = !url.EndsWith("/") ? url + "/" : url;
		
		int versionId = GetVersionId(libraryPath, databasePath);
		SqliteDatabase db = new SqliteDatabase(databasePath);
		db.Open();
		
		object[] files = ReadSourceFiles(db, versionId);
		db.Close();
		
		int WaitIndex = 0;
		int index = 0;
		int recoveryCount = 0;
		int missingCount = 0;
		Debug.Log("Check & Recovery start");
		foreach(aFile file in files)
		{
			if(listener != null) listener((float)++index/(float)files.Length, file, recoveryCount, missingCount);
			
			uint crc32 = 0;
			string filePath = libraryPath + file.path;
			uint size = 0;
			try {
				size = AssetBundleCommon.FileChecksums(filePath, out crc32); // LZ4(Lz4도 Crc가 적용됨)
			} catch {
				crc32 = size = 0;
			}
			
			if(file.Size != size || (uint)file.Crc32 != crc32) 
			{
				Debug.Log(string.Format("'{0}' file recovery!", file.FileName));
				
				string targetDirectory = libraryPath + file.directory;
				
				string srcUrl;
				// Android paths include the subtarget; the folder is the first two characters of
				// the UUID, so UUID "ab12" is fetched from .../ab/ab12.
				if(mMainPlatform == aPlatform.Android) {
					srcUrl = StringMng.Format("{0}Library/{1}/{2}/{3}/{4}", url, mMainPlatform, mSubTarget, file.UUID.Substring(0,2), file.UUID);
				} else {
					srcUrl = StringMng.Format("{0}Library/{1}/{2}/{3}", url, mMainPlatform, file.UUID.Substring(0,2), file.UUID);
				}
					
				Util.DirectoryCreate(targetDirectory);
				using(WWW www = new WWW(srcUrl))
				{
					yield return www;
					
					if(string.IsNullOrEmpty(www.error) && www.bytes != null)
					{
						size = (uint)www.bytes.Length;
						crc32 = AssetBundleCommon.crc32(www.bytes);
						
						// The bytes are written before they are checked, so even a download that
						// then fails the check replaces the local file.
						Util.FileWriteAllBytes(filePath, www.bytes, "CheckAndRecoveryFail");
					} else {
						crc32 = size = 0;
					}
				}
				
				if(file.Size != size || (uint)file.Crc32 != crc32) 
				{
					missingCount++;
					Debug.LogError(string.Format("'{0}' file recovery failed!", file.FileName));
				} else {
					recoveryCount++;
				}
			}
			
			// WaitIndex reaches 11 before yielding, so one frame passes per 11 files besides the
			// frames spent downloading.
			if(++WaitIndex > 10) {
				yield return null;
				WaitIndex = 0;
			}
		}
		Debug.Log("Check & Recovery Finish");
	}
}
