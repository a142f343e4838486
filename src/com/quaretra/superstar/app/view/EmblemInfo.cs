/*
 * Loads emblem definitions from a CSV. It reads the installed copy if one exists, otherwise the
 * built-in copy. It parses the rows into EmblemInfo entries, keeps the valid ones, sorts them by
 * index into the static OrderList, and passes them to LoadingIndicator.OnLoadEmblems.
 * UpdateNewEmblems rewrites the CSV from a new list, using the header lines saved by the last
 * build, then writes a version file and reloads. Both coroutines check cancellation after every
 * yield, and PATH_INSTALL_FOLDER and PATH_INSTALL_CSV must be set before any entry is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections;

namespace com.quaretra.superstar.app.view
{
	public class EmblemInfo
	{
		/// <summary>
		/// Holds the first three lines of the loaded CSV. OnUpdateNewEmblems writes them back as
		/// the header, so a build should run before an update.
		/// </summary>
		private static string[]/*3*/ CsvHeader = new string[3];
		public static string PATH_INSTALL_FOLDER { get; set; }
		public static string PATH_INSTALL_CSV { get; set; }
		
		public static List<EmblemInfo> OrderList;

		private string id { get; set; }
        private WWWFile.DownloadPath DownloadPath_;
		public short code { get; set; }
		public int index { get; set; }
		public string emblemImageUrl { get; set; }

    	public string imagePath { get; private set; }
    	public string imageVersionPath { get; private set; }
		
		public WWWFile.DownloadPath DownloadPath
        {
            get 
            {
                // Built on first access and then cached. It uses imagePath, which stays null for
                // invalid entries.
                if (null == this.DownloadPath_)
                {
                    this.DownloadPath_ = new WWWFile.DownloadPath(emblemImageUrl, imagePath, UriQuery.ExtractQueryText(emblemImageUrl), false);
                }
                return this.DownloadPath_;
            }
        }


		public EmblemInfo (string id, System.Int16 code, System.Int16 index, string emblemImageUrl)
		{
			this.id = id;
			this.code = code;
			this.index = index;
			this.emblemImageUrl = emblemImageUrl;
			// The paths are set only for valid entries. For example, code 12 gives the file name
			// 12.i.bytes under PATH_INSTALL_FOLDER.
			if (this.isValid)
			{
	    		// 코드로 파일명을 만드니까 cdn 에서 캐시가 되버린다.
	    		// 서버에서 이미지 파일명이 변경되면 경로가 달라지기 때문에 cdn 에서 새로 다운로드한다. 
	    		imagePath = new StringBuilder().Append(PATH_INSTALL_FOLDER).Append(code).Append(".i.bytes").ToString();

                this.imageVersionPath = WWWFile.MakeVersionPath(imagePath);
			}
		}

		public bool isValid
		{
			// An entry is valid when id and URL are non-empty and neither code nor index is -1.
			get { return (false == string.IsNullOrEmpty(this.id)) && (-1 != this.code) && (-1 != this.index) && (false == string.IsNullOrEmpty(this.emblemImageUrl)); }
		}		
		
		public static bool IsLoaded { get; set; }
		
		
		public static void BuildEmblemsRuntime(CancellableSignal signal)
		{
			// IsLoaded stays false until the whole coroutine finishes without being cancelled.
			IsLoaded = false;
			CoroutineTaskManager.AddTask(OnBuildEmblemsRuntime(signal));
		}
		
		static IEnumerator OnBuildEmblemsRuntime(CancellableSignal signal)
		{
		    string csvPath = PATH_INSTALL_CSV;
		    {
		        try
		        {
		            string dirName = Path.GetDirectoryName(csvPath);
		            if (false == Directory.Exists(dirName))
		            {
		                Directory.CreateDirectory(dirName);
		            }
		        }
		        catch (Exception e)
		        {
                    // A failure to create the directory is only logged, and loading continues.
                    Debug.LogWarning(e);
		        }
		    }

			// 설치된 파일이 있으면
			byte[] csvBytes = null;
            WWWFile.Result wait;

            // On failure, csvBytes stays null and only a warning is logged.
            WWWFile.OnResultCallback callback = ret =>
			{
                if (ret.Value.IsSucceed)
                {
			        csvBytes = ret.Value.Bytes;
			    }
			    else
			    {
                    Debug.LogWarning("BUILTIN_EMBLEM_LOAD_FAILED:" + ret.Value.Error + ", EXCEPT:" + ret.Value.Except);
				}
			};

            // The installed file is used if it exists. If not, the built-in copy of the same path
            // is read instead.
            if (false == File.Exists(csvPath))
            {
                // built-in 폴더에 파일을 로드해본다
                wait = WWWFile.LoadFrom_Location(WWWFile.TYPE.BYTES, WWWFile.Location.CreateBuiltIn(csvPath.ToBuiltInUrl()), 0, WWWFile.ORDER.DEFAULT, callback);

                while (false == wait.Value.IsDone)
                {
                    // Polls once per frame and abandons the task as soon as the signal is
                    // cancelled.
                    yield return 0;
                    if (CancellableSignal.IsCanceled(signal))
                    {
                        yield break;
                    }
                }
            }
            else
            {
                wait = WWWFile.LoadFrom_File(WWWFile.TYPE.BYTES, csvPath, callback: callback);

                while (false == wait.Value.IsDone)
                {
                    yield return 0;
                    if (CancellableSignal.IsCanceled(signal))
                    {
                        yield break;
                    }
                }
            }

			yield return 0;
			if (CancellableSignal.IsCanceled(signal)) yield break;
			
			// 파싱
		    LinkedList<EmblemInfo> emblemInfos = new LinkedList<EmblemInfo>();
			using (ReadWriteCsv.CsvFileReader csvReader = new ReadWriteCsv.CsvFileReader(csvBytes.ToStream()))
			{
				CsvHeader[0] = csvReader.ReadLine();
				CsvHeader[1] = csvReader.ReadLine();
				CsvHeader[2] = csvReader.ReadLine();

				var row = new ReadWriteCsv.CsvRow();
				while (csvReader.ReadRow(row))
				{
				    // The columns are id, code, index and image URL, in the same order
				    // OnUpdateNewEmblems writes them. short.Parse throws on a code or index that
				    // is not a number, and invalid rows are dropped.
				    var n = 0;
				    var emblemInfo = new EmblemInfo
				    (
				        row[n++]
                        , short.Parse(row[n++])
                        , short.Parse(row[n++])
                        , row[n++]
                    );
				    if (emblemInfo.isValid)
				    {
    				    emblemInfos.AddLast(emblemInfo);
				    }
				}
			}
			
			yield return 0;
			if (CancellableSignal.IsCanceled(signal)) yield break;
			
			// The existing list object is reused and cleared, so anything holding OrderList sees
			// the new contents.
			if (null == OrderList)
			{
				OrderList = new List<EmblemInfo>(emblemInfos.Count);
			}
			OrderList.Clear();
			
			foreach (var e in emblemInfos)
			{
			    OrderList.Add(e);
			}
			// Sorts ascending by index. List.Sort is not stable, so entries with equal index may
			// come out in any order.
			OrderList.Sort((l, r) =>
            {
                return l.index < r.index ? -1 : (l.index > r.index ? 1 : 0);
            });

			yield return 0;
			if (CancellableSignal.IsCanceled(signal)) yield break;
			
			// Passes on each value the emblem loader yields and checks for cancellation after each
			// step.
			var loader = global::LoadingIndicator.OnLoadEmblems(signal, OrderList);
			while (loader.MoveNext())
			{
				yield return loader.Current;
				if (CancellableSignal.IsCanceled(signal)) yield break;
			}
			if (CancellableSignal.IsCanceled(signal)) yield break;
			IsLoaded = true;
		}

		
		public static void UpdateNewEmblems(CancellableSignal signal, string csvVer, List<EmblemInfo> newEmblems, System.Action callback)
		{
			// The callback runs only if the coroutine completes without cancellation and without a
			// directory or write failure.
			CoroutineTaskManager.AddTask(OnUpdateNewEmblems(signal, csvVer, newEmblems, callback));
		}
		
		static IEnumerator OnUpdateNewEmblems(CancellableSignal signal, string csvVer, List<EmblemInfo> newEmblems, System.Action callback)
		{
            string csvPath = PATH_INSTALL_CSV;
			// 없으면 ORDER csv 파일 생성
            if (false == WWWFile.FileExists(csvPath, csvVer))
			{
                {
			        try
			        {
			            string dirName = Path.GetDirectoryName(csvPath);
			            if (false == Directory.Exists(dirName))
			            {
			                Directory.CreateDirectory(dirName);
			            }
			        }
			        catch (Exception e)
			        {
                        Debug.LogWarning(e);
                        // Unlike in the build path, a directory failure here ends the task, so the
                        // callback never runs.
                        yield break;
			        }
				}

				try
				{
				    if (File.Exists(csvPath))
				    {
				        // Any older file is deleted before the new rows are written.
				        File.Delete(csvPath);
				    }
					using (ReadWriteCsv.CsvFileWriter csvWriter = new ReadWriteCsv.CsvFileWriter(csvPath))
					{
						csvWriter.WriteLine(CsvHeader[0]);
						csvWriter.WriteLine(CsvHeader[1]);
						csvWriter.WriteLine(CsvHeader[2]);
						for (var i = 0; i < newEmblems.Count; ++i)
						{
						    var emblemInfo = newEmblems[i];
							ReadWriteCsv.CsvRow row = new ReadWriteCsv.CsvRow();
							
							// ID
							row.Add(emblemInfo.id);
							
							// 코드
							row.Add(emblemInfo.code.ToString());
							
							// 인덱스
							row.Add(emblemInfo.index.ToString());

							// 이미지
							row.Add(emblemInfo.emblemImageUrl);

							csvWriter.WriteRow(row);
						}
						csvWriter.Flush();
					}
				}
				catch (Exception e)
				{
                    Debug.LogWarning(e);
                    yield break;
				}

				yield return 0;
			    if (CancellableSignal.IsCanceled(signal)) yield break;

                try
                {
                    // The version file is written after the CSV. A failure here is only logged,
                    // and the reload still goes ahead.
                    File.WriteAllText(WWWFile.MakeVersionPath(csvPath), csvVer);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
			    }
			}

			yield return 0;
			if (CancellableSignal.IsCanceled(signal)) yield break;
			
			// A fresh copy of newEmblems replaces OrderList, unlike the build path, which reuses
			// the existing list.
			OrderList = new List<EmblemInfo>(newEmblems);
			OrderList.Sort((l, r) =>
            {
                return l.index < r.index ? -1 : (l.index > r.index ? 1 : 0);
            });

			yield return 0;
			if (CancellableSignal.IsCanceled(signal)) yield break;

			var loader = global::LoadingIndicator.OnLoadEmblems(signal, OrderList);
			while (loader.MoveNext())
			{
				yield return loader.Current;
				if (CancellableSignal.IsCanceled(signal)) yield break;
			}
			if (CancellableSignal.IsCanceled(signal)) yield break;

			if (null != callback) callback();
		}
	}
	
}
