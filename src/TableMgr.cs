/*
 * Keeps one instance of each resource table type, fills them from a single packed file under the
 * streaming assets folder, and turns the unit table into a nested API object. Create must run
 * first so Load and Find have tables to work on, and Delete unloads the tables and then drops them
 * all. Load reads the file, splits it into named JSON strings with TableIO, and hands each string
 * to the registered table whose type name matches. MakeUnitListAPI walks every unit and follows
 * its review, word and book curriculum ids across the other tables to build genre, category and
 * curriculum entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
	public class TableMgr : MonoBehaviour
	{
		/// <summary>
		/// Filled by RegisterTables with one instance per table type; Find and the load loop search
		/// it by exact runtime type.
		/// </summary>
		List<TableBase> _registeredTable = new List<TableBase>();

		public void Create ()
		{
			RegisterTables();
		}

		public void Delete ()
		{
			Unload();
			UnregisterTables();
		}

		/// <summary>
		/// Unload first clears data from any earlier load. The coroutine never yields before it
		/// finishes, so Unity runs it to the end inside StartCoroutine, and onFinished is called
		/// before Load returns.
		/// </summary>
		public void Load (Action<bool> onFinished)
		{
			Unload();
			StartCoroutine(LoadFromAssetBundle(onFinished));
		}

		public void Unload ()
		{
			foreach (TableBase table in _registeredTable)
			{
				table.Unload();
			}
		}

		/// <summary>
		/// Matches the exact runtime type, not subclasses, and returns null when that type is not
		/// registered, such as before Create or after Delete.
		/// </summary>
		public TABLE Find<TABLE>() where TABLE : TableBase
		{
			return _registeredTable.Find(x => x.GetType() == typeof(TABLE)) as TABLE;
		}

		void RegisterTables ()
		{
			Debug.Log("TableMgr.RegisterTables.0");
			_registeredTable.Add(new UnitResDataTable());
			_registeredTable.Add(new WordCCResDataTable());
			_registeredTable.Add(new MainWordResDataTable());
			_registeredTable.Add(new SubWordResDataTable());
			_registeredTable.Add(new BookCCResDataTable());
			_registeredTable.Add(new BookResDataTable());
			_registeredTable.Add(new ReviewCCResDataTable());
			_registeredTable.Add(new ReviewResDataTable());
			_registeredTable.Add(new LetterResDataTable());
			_registeredTable.Add(new MentResDataTable());
		}

		void UnregisterTables ()
		{
			_registeredTable.Clear();
		}

		IEnumerator LoadFromAssetBundle (Action<bool> onFinished)
		{
			Debug.Log("TableMgr.LoadFromAssetBundle.0");
			// Resolves to the Windows folder under the streaming assets path on every platform,
			// because the folder name is fixed here.
			string path = System.IO.Path.Combine(Application.streamingAssetsPath, "Windows", "tables.dat");
			// A missing or unreadable file is taken as null.
			byte[] data = null;
			try { data = System.IO.File.ReadAllBytes(path); } catch (Exception) { }
			if (data == null)
			{
				App.Inst.logMgr.Error("failed to load tables : " + path);
				onFinished(false);
				yield break;
			}

			// TableIO.Load yields a map from table name to that table's JSON text; null means the
			// file contents could not be parsed.
			Dictionary<string, string> tableDataList = TableIO.Load(data);
			if (tableDataList == null)
			{
				App.Inst.logMgr.Error("failed to load tables : " + path);
				onFinished(false);
				yield break;
			}

			// Entries whose name matches no registered table are skipped without error.
			foreach (KeyValuePair<string, string> loadedTable in tableDataList)
			{
				TableBase registeredTable = _registeredTable.Find(x =>
				{
					Type type = x.GetType();
					// Compares the type name without its namespace: for Phonics.UnitResDataTable
					// the result is UnitResDataTable, which must equal the key stored in the file.
					return type.FullName.Replace(type.Namespace + ".", string.Empty) == loadedTable.Key;
				});
				if (registeredTable != null)
				{
					// The first table that fails stops the load, and tables filled before it keep
					// their data until the next Unload.
					if (!registeredTable.Load(loadedTable.Value))
					{
						App.Inst.logMgr.Error("failed to load table : " + loadedTable.Key);
						onFinished(false);
						yield break;
					}
				}
			}

			onFinished(true);
			yield break;
		}

		/// <summary>
		/// Units come out in the order UnitResDataTable enumerates them. Each unit gets its REVIEW
		/// genre first, then one WORD genre per word curriculum id, then one BOOK genre per book
		/// curriculum id, and ids are upper-cased on output.
		/// </summary>
		public UnitListAPIData MakeUnitListAPI ()
		{
			UnitListAPIData unitListAPIData = new UnitListAPIData();
			foreach(UnitResData unitResData in Find<UnitResDataTable>().GetUnitResData())
			{
				UnitAPIData unitAPIData = new UnitAPIData();
				unitListAPIData.unit_array.Add(unitAPIData);

				unitAPIData.id = unitResData.id.ToUpper();
				unitAPIData.dp_name = unitResData.title;
				unitAPIData.spell = unitResData.label;

				string reviewCCId = unitResData.GetReviewCurriculumId();
				if(!string.IsNullOrEmpty(reviewCCId))
				{
					ReviewCCResData reviewCCResData = Find<ReviewCCResDataTable>().Find(reviewCCId);
					if(reviewCCResData == null)
					{
						Debug.Log("TableMgr.MakeUnitListAPI.0.0.1 reviewCCResData is null.  reviewCCResData: " + reviewCCResData);
						// This continue moves on to the next unit, so a missing review entry also
						// leaves that unit without its word and book genres.
						continue;
					}

					GenreAPIData genreAPIData = new GenreAPIData();
					unitAPIData.genre_array.Add(genreAPIData);

					genreAPIData.id = reviewCCResData.id.ToUpper();
					genreAPIData.type = "REVIEW";

					// A null entry from GetCurriculumInfo is skipped, but m still advances, so
					// category idx values can have gaps.
					for(int m = 0; m < reviewCCResData.GetCurriculumInfoCount(); ++m)
					{
						CurriculumInfo curriculumInfo = CurriculumInfo.GetCurriculumInfo(m, reviewCCResData.curriculum);
						if(curriculumInfo != null)
						{
							CategoryAPIData categoryAPIData = new CategoryAPIData();
							genreAPIData.category_array.Add(categoryAPIData);

							categoryAPIData.idx = m;
							categoryAPIData.id = curriculumInfo.id.ToUpper();
							categoryAPIData.dp_name = "Review";
							categoryAPIData.tag_name = "Review";
							categoryAPIData.spell = "Review";
							{
								// A review category always holds exactly one curriculum with idx
								// 0, and its type is used whole rather than split on '+'.
								CurriculumAPIData curriculumAPIData = new CurriculumAPIData();
								categoryAPIData.curriculum_array.Add(curriculumAPIData);

								curriculumAPIData.idx = 0;
								curriculumAPIData.type = CurriculumInfo.GetCurriculumType(m, reviewCCResData.curriculum);
								curriculumAPIData.dp_name = "";

								// When the review is found, dp_name and spell come from its unit's
								// title (spell stays null if the unit is missing), and the
								// category id is overwritten with the review's own id.
								ReviewResData reviewResData = Find<ReviewResDataTable>().Find(curriculumInfo.id);
								if(reviewResData != null)
								{
									UnitResData unit = Find<UnitResDataTable>().Find(reviewResData.GetUnitId());
									if(unit != null)
									{
										curriculumAPIData.dp_name = unit.GetTitle();
									}

									ReviewResData reviewData = Find<ReviewResDataTable>().Find(curriculumInfo.id);
									curriculumAPIData.spell = unit?.GetTitle();
									categoryAPIData.id = reviewData.id.ToUpper();
								}
							}
						}
					}
				}


				List<String> wordCCIdList = unitResData.GetWordCurriculumIds();
				if(wordCCIdList != null && wordCCIdList.Count > 0)
				{
					foreach (string wordCCId in wordCCIdList)
					{
						WordCCResData wordCCResData = Find<WordCCResDataTable>().Find(wordCCId);
						if(wordCCResData == null)
						{
							Debug.Log("TableMgr.MakeUnitListAPI.2.1.for  wordCCResData is null.  wordCCId: " + wordCCId);
							continue;
						}

						GenreAPIData genreAPIData = new GenreAPIData();
						unitAPIData.genre_array.Add(genreAPIData);

						genreAPIData.id = wordCCResData.id.ToUpper();
						genreAPIData.type = "WORD";

						for(int m = 0; m < wordCCResData.GetCurriculumInfoCount(); ++m)
						{
							CurriculumInfo curriculumInfo = CurriculumInfo.GetCurriculumInfo(m, wordCCResData.curriculum);
							if(curriculumInfo != null)
							{
								CategoryAPIData categoryAPIData = new CategoryAPIData();
								genreAPIData.category_array.Add(categoryAPIData);

								categoryAPIData.idx = m;
								categoryAPIData.id = curriculumInfo.id.ToUpper();
								// Display numbers are one-based, so m = 0 gives "Word 1".
								categoryAPIData.dp_name = "Word " + (m + 1);
								categoryAPIData.tag_name = "Words";
								categoryAPIData.spell = wordCCResData.GetWordDisplayName();
								{
									// A type string such as "X+Y" yields two curriculum entries
									// with idx 0 and 1 and types "X" and "Y"; a string with no '+'
									// yields one entry.
									string[] split = CurriculumInfo.GetCurriculumType(m, wordCCResData.curriculum).Split('+');
									for(int s = 0; s < split.Length; ++s)
									{
										CurriculumAPIData curriculumAPIData = new CurriculumAPIData();
										categoryAPIData.curriculum_array.Add(curriculumAPIData);

										curriculumAPIData.idx = s;
										curriculumAPIData.type = split[s];
										curriculumAPIData.dp_name = curriculumInfo.GetDisplayLabel();

										// Only the category types listed below set spell; any
										// other type leaves it unset.
										switch(curriculumInfo.GetCategoryType())
										{
											case CurriculumInfo.CTGRTYPE.MAINWORD:
												MainWordResData mainWordRes = Find<MainWordResDataTable>().Find(curriculumInfo.id);
												if(mainWordRes == null)
												{
													Debug.Log("TableMgr.MakeUnitListAPI.3.1.for  mainWordRes is null.  m: " + m + "  curriculumInfo id: " + curriculumInfo.id);
													// Inside the switch, continue goes to the next split
													// entry, and the entry already added to
													// curriculum_array keeps no spell.
													continue;
												}

												curriculumAPIData.spell = mainWordRes.spell;
												break;

											case CurriculumInfo.CTGRTYPE.SUBWORD:
												SubWordResData subWordRes = Find<SubWordResDataTable>().Find(curriculumInfo.id);
												if(subWordRes == null)
												{
													Debug.Log("TableMgr.MakeUnitListAPI.4.1.for  mainWordRes is null.  m: " + m + "  curriculumInfo id: " + curriculumInfo.id);
													continue;
												}

												curriculumAPIData.spell = subWordRes.spell;
												break;

											case CurriculumInfo.CTGRTYPE.WORD_CC:
												WordCCResData _wordCCResData = Find<WordCCResDataTable>().Find(curriculumInfo.id);
												if(_wordCCResData == null)
												{
													Debug.Log("TableMgr.MakeUnitListAPI.5.1.for  wordCCRes is null.  m: " + m + "  curriculumInfo id: " + curriculumInfo.id);
													continue;
												}

												// For a nested word curriculum the spell is the
												// display label, once the referenced entry is
												// confirmed to exist.
												curriculumAPIData.spell = curriculumInfo.GetDisplayLabel();
												break;
										}
									}
								}
							}
						}
					}
				}

				List<String> bookCCIdList = unitResData.GetBookCurriculumIds();
				if(bookCCIdList != null && bookCCIdList.Count > 0)
				{
					foreach (string bookCCId in bookCCIdList)
					{
						BookCCResData bookCCResData = Find<BookCCResDataTable>().Find(bookCCId);
						if(bookCCResData == null)
						{
							Debug.Log("TableMgr.MakeUnitListAPI.11.1.for  bookCCResData is null.  bookCCId: " + bookCCId);
							continue;
						}

						GenreAPIData genreAPIData = new GenreAPIData();
						unitAPIData.genre_array.Add(genreAPIData);

						genreAPIData.id = bookCCResData.id.ToUpper();
						genreAPIData.type = "BOOK";

						for(int m = 0; m < bookCCResData.GetCurriculumInfoCount(); ++m)
						{
							CurriculumInfo curriculumInfo = CurriculumInfo.GetCurriculumInfo(m, bookCCResData.curriculum);
							if(curriculumInfo != null)
							{
								CategoryAPIData categoryAPIData = new CategoryAPIData();
								genreAPIData.category_array.Add(categoryAPIData);

								categoryAPIData.idx = m;
								categoryAPIData.id = curriculumInfo.id.ToUpper();
								// m = 0 gives "Story 1".
								categoryAPIData.dp_name = "Story " + (m + 1);
								categoryAPIData.tag_name = "Book";
								categoryAPIData.spell = bookCCResData.GetBookDisplayName();

								{
									// Split on '+' the same way as for word genres, giving one
									// curriculum entry per part.
									string[] split = CurriculumInfo.GetCurriculumType(m, bookCCResData.curriculum).Split('+');
									for(int s = 0; s < split.Length; ++s)
									{
										CurriculumAPIData curriculumAPIData = new CurriculumAPIData();
										categoryAPIData.curriculum_array.Add(curriculumAPIData);

										curriculumAPIData.idx = s;
										curriculumAPIData.type = split[s];
										curriculumAPIData.dp_name = curriculumInfo.GetDisplayLabel();

										switch(curriculumInfo.GetCategoryType())
										{
											case CurriculumInfo.CTGRTYPE.BOOK:
												BookResData bookRes = Find<BookResDataTable>().Find(curriculumInfo.id);
												if(bookRes == null)
												{
													Debug.Log("TableMgr.MakeUnitListAPI.13.1.for  bookRes is null.  m: " + m + "  curriculumInfo id: " + curriculumInfo.id);
													continue;
												}

												// Uses only the first example word; an empty list
												// leaves no spell.
												curriculumAPIData.spell = bookRes.GetExampleWords()?[0];
												break;

											case CurriculumInfo.CTGRTYPE.BOOK_CC:
												BookCCResData _bookCCResData = Find<BookCCResDataTable>().Find(curriculumInfo.id);
												if(_bookCCResData == null)
												{
													Debug.Log("TableMgr.MakeUnitListAPI.14.1.for  bookCCRes is null.  m: " + m + "  curriculumInfo id: " + curriculumInfo.id);
													continue;
												}

												curriculumAPIData.spell = curriculumInfo.GetDisplayLabel();
												break;
										}
									}
								}
							}
						}
					}
				}
			}

			return unitListAPIData;
		}
	}
}
