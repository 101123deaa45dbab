/*
 * Scores how closely speech-recognition transcripts match expected English sentences, using a
 * Soundex-like letter code, shared-letter counts and, separately, an alignment of CMU
 * pronunciation-dictionary phonemes. VoiceMaxMatchAnalysis wraps one transcript and defers to
 * VoiceMaxMatchAnalysisOfList, which runs VoiceMatchAnalysisBySoundex for each candidate sentence
 * and keeps the best VoiceLog, capped at 100. VoiceMatchAnalysisBySoundex normalizes text with
 * GenerateString, encodes words through GetSoundexFrontStep and GetSoundex, and scores each
 * transcript with GetHighMatchScore, which combines CheckSoundexSimilarityCount and
 * GetMatchSpellCount. The dictionary path turns words into phoneme lists, pairs vowels with
 * MakeMatchedVowelList and then scores the consonants between them. Phoneme tables and per-word
 * bonuses live on the lazily built singleton Inst, while the Soundex letter groups are static
 * lists rebuilt on every GetSoundexFrontStep call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Util;

namespace AI
{
	// ================================================================================
	//! 音声認識解析クラス
	// ================================================================================
	public class SpeechRecognitionAnalysis
	{
		/// <summary>
		/// Created on the first read of Inst; the static scoring methods reach the instance
		/// dictionaries only through that getter.
		/// </summary>
		private static SpeechRecognitionAnalysis _inst;
		/// <summary>
		/// Consonant letter groups; the group at position p stands for the digit p+1 in
		/// GetSoundexFrontStep, so "b" gives "1" and "r" gives "6". Reassigned on every
		/// GetSoundexFrontStep call.
		/// </summary>
		protected static List<List<string>> arrSoundexSpell;
		/// <summary>
		/// Letters that GetSoundexFrontStep turns into the '*' marker, which later splits codes
		/// into syllable-like segments.
		/// </summary>
		protected static List<string> arrVowel;

		// 初期値母音
		private const string INITIAL_VOWEL = "000";

		// CMU Dicの母音・子音の音素
		private Dictionary<string, string> phonemVowel = new Dictionary<string, string>();
		/// <summary>
		/// Maps CMU consonant phonemes to a coarse group key; GetScoreConsonantCompared gives 90
		/// when two different phonemes share a key, so "P" against "V" (both "B") scores 90, while
		/// "P" against "K" scores 0.
		/// </summary>
		private Dictionary<string, string> phonemConsonant = new Dictionary<string, string>();

		// CMU Dicで純粋に読みは正解なのだが、前後の発音が変になる時、減点してしまう。そのため、加点する単語を追加する
		private Dictionary<string, float> dicWeakRcgntnWord = new Dictionary<string, float>();

		// ========================================
		/**
		 * @brief コンストラクタ
		 */
		// ========================================
		private SpeechRecognitionAnalysis()
		{
			// === CMU母音初期化
			phonemVowel = new Dictionary<string, string>();
			// The sentinel inserted at the front of both phoneme lists must count as a vowel, so
			// that every vowel-position list starts with index 0 and always holds at least one
			// entry. Only the keys of this table are consulted, through ContainsKey, to decide
			// which phonemes are vowels.
			phonemVowel.Add(INITIAL_VOWEL, "0");
			phonemVowel.Add("AA0", "A");
			phonemVowel.Add("AA1", "A");
			phonemVowel.Add("AA2", "A");
			phonemVowel.Add("AE0", "A");
			phonemVowel.Add("AE1", "A");
			phonemVowel.Add("AE2", "A");
			phonemVowel.Add("AH0", "A");
			phonemVowel.Add("AH1", "A");
			phonemVowel.Add("AH2", "A");
			phonemVowel.Add("AO0", "A");
			phonemVowel.Add("AO1", "A");
			phonemVowel.Add("AO2", "A");
			phonemVowel.Add("AW0", "A");
			phonemVowel.Add("AW1", "A");
			phonemVowel.Add("AW2", "A");
			phonemVowel.Add("AY0", "A");
			phonemVowel.Add("AY1", "A");
			phonemVowel.Add("AY2", "A");
			phonemVowel.Add("EH0", "E");
			phonemVowel.Add("EH1", "E");
			phonemVowel.Add("EH2", "E");
			phonemVowel.Add("ER0", "E");
			phonemVowel.Add("ER1", "E");
			phonemVowel.Add("ER2", "E");
			phonemVowel.Add("EY0", "E");
			phonemVowel.Add("EY1", "E");
			phonemVowel.Add("EY2", "E");
			phonemVowel.Add("IH0", "I");
			phonemVowel.Add("IH1", "I");
			phonemVowel.Add("IH2", "I");
			phonemVowel.Add("IY0", "I");
			phonemVowel.Add("IY1", "I");
			phonemVowel.Add("IY2", "I");
			phonemVowel.Add("OW0", "O");
			phonemVowel.Add("OW1", "O");
			phonemVowel.Add("OW2", "O");
			phonemVowel.Add("OY0", "O");
			phonemVowel.Add("OY1", "O");
			phonemVowel.Add("OY2", "O");
			phonemVowel.Add("UH0", "U");
			phonemVowel.Add("UH1", "U");
			phonemVowel.Add("UH2", "U");
			phonemVowel.Add("UW0", "U");
			phonemVowel.Add("UW1", "U");
			phonemVowel.Add("UW2", "U");

			// === CMU子音初期化
			phonemConsonant = new Dictionary<string, string>();
			// Grouping is by key: "T" joins the B group and "TH" the G group, while "HH", "W" and
			// "Y" each form a group of one and so earn 90 against no other phoneme.
			phonemConsonant.Add("B", "B");
			phonemConsonant.Add("F", "B");
			phonemConsonant.Add("P", "B");
			phonemConsonant.Add("V", "B");
			phonemConsonant.Add("T", "B");
			phonemConsonant.Add("G", "G");
			phonemConsonant.Add("JH", "G");
			phonemConsonant.Add("S", "G");
			phonemConsonant.Add("SH", "G");
			phonemConsonant.Add("Z", "G");
			phonemConsonant.Add("ZH", "G");
			phonemConsonant.Add("TH", "G");
			phonemConsonant.Add("K", "K");
			phonemConsonant.Add("CH", "K");
			phonemConsonant.Add("HH", "HH");
			phonemConsonant.Add("D", "D");
			phonemConsonant.Add("DH", "D");
			phonemConsonant.Add("L", "L");
			phonemConsonant.Add("R", "L");
			phonemConsonant.Add("M", "M");
			phonemConsonant.Add("N", "M");
			phonemConsonant.Add("NG", "M");
			phonemConsonant.Add("W", "W");
			phonemConsonant.Add("Y", "Y");

			// Starts empty, so GetWeakRecognitionWordBonus returns 0 for every word until entries
			// are added to this dictionary.
			dicWeakRcgntnWord = new Dictionary<string, float>();
		}// end SpeechRecognitionAnalysis()

		// ========================================
		/**
		 * @brief インスタンス
		 */
		// ========================================
		public static SpeechRecognitionAnalysis Inst
		{
			// Lazy creation: the constructor and its table setup run once, on first access.
			get {
				if( _inst == null ) {
					_inst = new SpeechRecognitionAnalysis();
				}
				return _inst;
			}
		} // end Inst

		/// <summary>
		/// 文章マッチングアルゴリズム解析
		/// </summary>
		/// <param name="s_srcStrLst"></param>
		/// <param name="s_arrVData"></param>
		/// <returns></returns>
		public static string SentenceMatchAnalysis(List<string> s_srcStrLst, List<AI_Transcript> s_arrVData)
		{
			// Returns the indices of the source strings whose code is found inside words of the
			// best transcript, joined by commas, such as "0,2"; it stays empty when no transcript
			// above confidence 0.2 has a hit.
			string t_rsltStr = "";

			// ====================
			// 検索文章の前処理
			// ====================
			Debug.Log( "SpeechRecognitionAnalysis.SentenceMatchAnalysis.0   s_srcStrLst.Count: " + s_srcStrLst.Count + "  s_arrVData.Count: " + s_arrVData.Count);

			// テキスト間のマッチング関連
			List<string> t_srcGenStrLst = new List<string>();
			List<string> t_srcSoundexStrLst = new List<string>();

			// 検索文章のサウンドエックス化
			int m;
			// Each source string is normalized and encoded as a whole, without splitting, so a
			// multi-word source yields one code; spaces fall outside every letter group and are
			// dropped by GetSoundexFrontStep.
			for( m = 0; m < s_srcStrLst.Count; m++ ) {
				string t_genStr = GenerateString(s_srcStrLst[m]);
				t_srcGenStrLst.Add(t_genStr);
				t_srcSoundexStrLst.Add(GetSoundex(t_genStr));
				Debug.Log("SpeechRecognitionAnalysis.SentenceMatchAnalysis.1.for  m: " + m + "   s_srcStrLst[m]: " + s_srcStrLst[m] + "  t_genStr: " + t_genStr + "  t_srcSoundexStrLst[m]: " + t_srcSoundexStrLst[m]);
			}

			// ==========================================
			// 返答文章群の前処理
			// ==========================================
			List<List<string>> t_vcSoundexSntncLst = new List<List<string>>();

			// 返答文章群をサウンドエックス化
			int n;
			int p;
			// Transcripts, unlike the sources, are split into words, and each word gets its own
			// code.
			for (m = 0; m < s_arrVData.Count; m++)
			{
				string t_vcGenSntnc = GenerateString(s_arrVData[m].transcript);
				string[] t_arrVcGenSntncSlit = t_vcGenSntnc.Split( new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );

				List<string> t_arrSoundexSntnc = new List<string>();

				Debug.Log("SpeechRecognitionAnalysis.SentenceMatchAnalysis.1.0.for  m: " + m + "  t_vcGenSntnc: " + t_vcGenSntnc);

				for (n = 0; n < t_arrVcGenSntncSlit.Length; n++)
				{
					string t_soundexStr = GetSoundex(t_arrVcGenSntncSlit[n]);
					t_arrSoundexSntnc.Add(t_soundexStr);
					Debug.Log("SpeechRecognitionAnalysis.SentenceMatchAnalysis.1.1.for  m: " + m + "  n: " + n + "  t_arrVcGenSntncSlit[n]: " + t_arrVcGenSntncSlit[n] + "   t_soundexStr: " + t_soundexStr);
				}
				// 文章サウンドエックスリスト
				t_vcSoundexSntncLst.Add(t_arrSoundexSntnc);
			}

			// =================================================
			// それぞれのサウンドエックスで照合
			// =================================================
			List<string> t_maxMtchdStrLst = new List<string>();
			List<int> t_maxMtchCntLst = new List<int>();

			float t_highConfidenceEval = 0f;

			// Both result lists get an entry for every transcript, including low-confidence ones,
			// so their indices stay aligned with s_arrVData.
			for (m = 0; m < s_arrVData.Count; m++)
			{
				// 文章ごとに記録
				t_maxMtchdStrLst.Add("");
				t_maxMtchCntLst.Add(0);

				// あてはまりが大きい場合、記録
				if (s_arrVData[m].confidence > 0.2f)
				{
					// 返答文章サウンドエックステキストで照合
					for (n = 0; n < t_srcSoundexStrLst.Count; ++n)
					{
						// サウンドエックスリスト回し
						for (p = 0; p < t_vcSoundexSntncLst[m].Count; p++)
						{
							// 照合処理
							if (t_vcSoundexSntncLst[m][p].IndexOf(t_srcSoundexStrLst[n]) >= 0)
							{
								// Containment rather than equality: a source code found anywhere
								// inside a word code counts. The index n is appended once per
								// matching word, so one source index can repeat, as in "0,0".
								t_maxMtchCntLst[m]++;
								t_maxMtchdStrLst[m] += n + ",";
							}
							Debug.Log("SpeechRecognitionAnalysis.SentenceMatchAnalysis.1.2.for  m: " + m + "  n: " + n + "  p: " + p + "  t_srcSoundexStrLst[n]: " + t_srcSoundexStrLst[n] + "   t_vcSoundexSntncLst[m][p]: " + t_vcSoundexSntncLst[m][p] + "  t_srcGeneratedStrLst[n]: " + t_srcGenStrLst[n]);
						}
					}
				}
			}

			// The strict comparison lets the first transcript win ties, and because the running
			// best starts at 0, only a transcript with at least one hit is ever picked.
			int cnt = t_maxMtchdStrLst.Count;
			for (m = 0; m < cnt; m++)
			{
				if (t_highConfidenceEval < t_maxMtchCntLst[m])
				{
					t_highConfidenceEval = t_maxMtchCntLst[m];

					// Drops the trailing comma; safe only because any selected entry has at least
					// one "n," appended.
					t_rsltStr = t_maxMtchdStrLst[m].Substring(0, t_maxMtchdStrLst[m].Length - 1);
				}
				Debug.Log("SpeechRecognitionAnalysis.SentenceMatchAnalysis.2.0.for  m: " + m + "  t_highConfidenceEval: " + t_highConfidenceEval + "  t_rsltStr: " + t_rsltStr);
			}

			return t_rsltStr;    
		}// SentenceMatchAnalysis



		/** 再帰関数 文章の重複文字割合算出
		* @note  先頭文字が一致したら、残りの文字列同士で再帰的に照合し、一致数を返す
		*/
		private static int CheckSoundexSimilarityCount(string s_srcSoundex, string s_tarSoundex, int s_limitMissCnt = 10, int d_matchCnt = 0)
		{
			// Counts, roughly as a longest common subsequence, how many characters of the source
			// code can be matched in order inside the target code. Each start offset mCnt in the
			// source is tried; its first character is searched within the first min(target length,
			// s_limitMissCnt) target characters, and on a hit the remainders after both matched
			// positions are compared recursively, carrying the running count. For example, "b23"
			// against "b3" matches b, then recursion on "23" against "3" matches 3, returning 2.
			// Empty input returns d_matchCnt unchanged.
			int t_srcSoundexLen = s_srcSoundex.Length;
			int[] t_charCntLst = new int[t_srcSoundexLen];
			int mCnt = 0;
			int nCnt = 0;
			int t_maxCnt = d_matchCnt;

			for (mCnt = 0; mCnt < t_srcSoundexLen; mCnt++)
			{
				// 照合する文章の文頭語を削除
				string t_checkWd    = s_srcSoundex.Substring(mCnt, t_srcSoundexLen - mCnt);
				// Every offset starts from the count inherited from the caller, so recursion adds
				// to matches already made.
				t_charCntLst[mCnt]  = d_matchCnt;

				// 照合する最大文字数
				int t_stopLoopCnt = Mathf.Min(s_tarSoundex.Length, s_limitMissCnt);
				// A limit of 0 means no window, letting the search cover the whole target.
				if (t_stopLoopCnt == 0)
				{
					t_stopLoopCnt = s_tarSoundex.Length;
				}

				// 頭文字が一致するか確認
				for( nCnt = 0 ; nCnt < t_stopLoopCnt ; nCnt ++ ) {
					
					// 一致した
					if (t_checkWd[0] == s_tarSoundex[nCnt])
					{
						// カウントアップ
						t_charCntLst[mCnt]++;

						// 照合する音声ワード
						string t_cpSrcSndx  = t_checkWd.Substring( 1, t_checkWd.Length - 1 );
						// The target remainder begins just after the matched position, which keeps
						// matches in order: a character can never pair with a target position
						// before one already used.
						string t_cpTarSndx  = s_tarSoundex.Substring( nCnt + 1, s_tarSoundex.Length - ( nCnt + 1 ) );

						// 文末などで照合する文字が空の場合の処理
						if ((t_cpSrcSndx.Length <= 0) || (t_cpTarSndx.Length <= 0))
						{
							// When either remainder is empty nothing can follow, so the count
							// already includes this last match and recursion is skipped.
							break;
						}
						// 残りの文字列同士でさらに照合をおこなう
						t_charCntLst[mCnt] = CheckSoundexSimilarityCount(t_cpSrcSndx, t_cpTarSndx, s_limitMissCnt, t_charCntLst[mCnt]);
						// Only the first hit in the window is followed; later equal characters in
						// the target are not tried for this offset.
						break;
					}
					else
					{
						// Prune: even if every remaining window position matched, this offset
						// could not beat the best count found so far.
						if (t_maxCnt >= ( t_charCntLst[mCnt] + ( t_stopLoopCnt - nCnt) ))
						{
							break;
						}
					}
				}
				if (t_maxCnt < t_charCntLst[mCnt])
				{
					t_maxCnt = t_charCntLst[mCnt];
				}
				else if (t_maxCnt >= (t_charCntLst[mCnt] + t_checkWd.Length))
				{
					// Later offsets are shorter suffixes, so once the best equals the current
					// count plus this suffix length, no later start can do better.
					break;
				}
			}
			return t_maxCnt;
		}

		/// <summary>
		/// 照合用に文字列を整形する（小文字化、記号除去、数詞の数字化）
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <returns></returns>
		public static string GenerateString(string s_srcStr)
		{
			// Each word gets a space of its own on both sides, so that only whole number words are replaced; the
			// doubled spaces are undone at the end.
			return (s_srcStr.ToLower().Replace(" ", "  ") + " ")
				.Replace(".", "")
				.Replace(",", "")
				.Replace("!", "")
				.Replace("?", "")
				.Replace("[", "")
				.Replace("]", "")
				.Replace("(", "")
				.Replace(")", "")
				.Replace("`", "")
				.Replace(" one ", " 1 ")
				.Replace(" two ", " 2 ")
				.Replace(" three ", " 3 ")
				.Replace(" four ", " 4 ")
				.Replace(" five ", " 5 ")
				.Replace(" six ", " 6 ")
				.Replace(" seven ", " 7 ")
				.Replace(" eight ", " 8 ")
				.Replace(" nine ", " 9 ")
				.Replace(" ten ", " 10 ")
				.Replace(" eleven ", " 11 ")
				.Replace(" twelve ", " 12 ")
				.Replace("  ", " ")
				.Trim();
		}// GenerateString

		/// <summary>
		/// 音声マッチング処理
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <param name="s_trnscrpt"></param>
		/// <returns></returns>
		public static VoiceLog VoiceMaxMatchAnalysis(string s_srcStr, string s_trnscrpt)
		{
			// Wraps one candidate and one transcript into lists so the list version does all the
			// work.
			List<String> t_srcStrLst = new List<String>();
			t_srcStrLst.Add(s_srcStr);

			List<AI_Transcript> t_trnscrptLst = new List<AI_Transcript>();
			AI_Transcript t_trnscrpt = new AI_Transcript();
			t_trnscrpt.transcript = s_trnscrpt;
			// A fixed confidence of 0.8 passes the 0.2 filter in VoiceMatchAnalysisBySoundex, so
			// the single transcript is always scored.
			t_trnscrpt.confidence = 0.8f;
			t_trnscrptLst.Add(t_trnscrpt);

			return VoiceMaxMatchAnalysisOfList(t_srcStrLst, t_trnscrptLst);
		}// VoiceMaxMatchAnalysis

		/// <summary>
		/// 音声マッチング処理
		/// </summary>
		/// <param name="s_srcStrLst"></param>
		/// <param name="s_trnscrptLst"></param>
		/// <returns></returns>
		public static VoiceLog VoiceMaxMatchAnalysisOfList(List<string> s_srcStrLst, List<AI_Transcript> s_trnscrptLst)
		{
			// An empty candidate list leaves this fresh VoiceLog as the result.
			VoiceLog t_voicLog = new VoiceLog();
			Debug.Log("SpeechRecognitionAnalysis.VoiceMaxMatchAnalysisOfList.0" + "   s_srcStrLst  Count: " + s_srcStrLst.Count + " : " + String.Join(", ", s_srcStrLst));

			// 各文章の照合処理
			int m = 0;
			for (m = 0; m < s_srcStrLst.Count; m++)
			{
				// 音声のための加工
				string t_generatedSrcStr = GenerateString(s_srcStrLst[m]);
				// The normalized string is only logged; VoiceMatchAnalysisBySoundex receives the
				// raw sentence and normalizes it itself.
				Debug.Log("SpeechRecognitionAnalysis.VoiceMaxMatchAnalysisOfList.1" + "   s_srcStrLst[m]: " + s_srcStrLst[m] + "  t_generatedSrcStr: " + t_generatedSrcStr);

				// 判定アルゴリズムにかける
				VoiceLog t_voiceAnalysisRlst = VoiceMatchAnalysisBySoundex(s_srcStrLst[m], s_trnscrptLst);

				// With <=, a later candidate with an equal score replaces an earlier one.
				if (t_voicLog.totalScore <= t_voiceAnalysisRlst.totalScore)
				{
					t_voicLog = t_voiceAnalysisRlst;
				}
			}

			// Caps the score at 100 and overwrites accuracy, which held the chosen transcript's
			// confidence, with that capped score.
			t_voicLog.accuracy = t_voicLog.totalScore = Math.Min(100, t_voicLog.totalScore);

			return t_voicLog;
		}// VoiceMaxMatchAnalysisOfList



		// ========================================
		/**
		 * @brief 音素の比較解析
		 */
		// ========================================
		/// <summary>
		/// 2つの音素から母音の比較解析
		/// </summary>
		/// <param name="s_phoneme1">短音素：発音データの音素</param>
		/// <param name="s_phoneme2">長音素：内部データの音素</param>
		/// <returns></returns>
		private static float GetScoreVowelCompared(string s_phoneme1, string s_phoneme2)
		{
			// Scores two vowel phonemes from 60 to 100: identical gives 100; otherwise 60, plus 20
			// for the same first letter, 10 for the same second letter and 10 for the same stress
			// digit. For example, "AH0" against "AE1" gives 80 and "AH0" against "AH1" gives 90.
			float t_score = 0;

			if (s_phoneme1.Equals(s_phoneme2))
			{
				t_score = 100;
			}
			else
			{
				// The shown callers pass only phonemVowel keys, each three characters long, so
				// these length loops are skipped and the Substring calls below stay in range.
				while (s_phoneme1.Length < 3)
				{
					s_phoneme1 = s_phoneme1 ?? "";
				}

				while (s_phoneme2.Length < 3)
				{
					s_phoneme2 = s_phoneme2 ?? "";
				}

				t_score = 60;
				// 1文字目が同じならば母音の種類は同じ
				if (s_phoneme1.Substring(0, 1).Equals(s_phoneme2.Substring(0, 1)))
				{
					t_score += 20;
				}

				// 2文字目が同じならば加点
				if (s_phoneme1.Substring(1, 1).Equals(s_phoneme2.Substring(1, 1)))
				{
					t_score += 10;
				}

				// 3文字目が同じならアクセントの強さは同じ
				if (s_phoneme1.Substring(2, 1).Equals(s_phoneme2.Substring(2, 1)))
				{
					t_score += 10;
				}
			}

			return t_score;

		}// GetScoreVowelCompared

		// ========================================
		/**
		* @brief 2つの音素から子音の比較解析
		*/
		// ========================================
		/// <summary>
		/// 2つの音素から子音の比較解析
		/// </summary>
		/// <param name="s_phoneme1">短音素：発音データの音素</param>
		/// <param name="s_phoneme2">長音素：内部データの音素</param>
		/// <returns></returns>
		private static float GetScoreConsonantCompared(string s_phoneme1, string s_phoneme2)
		{
			// Scores two consonant phonemes: identical gives 100, either one missing from
			// phonemConsonant gives 50, the same group gives 90, and different groups give 0. For
			// example, "S" against "Z" is 90 and "S" against "K" is 0.
			float t_score = 0;

			if (s_phoneme1.Equals(s_phoneme2))
			{
				t_score = 100;
			}
			else
			{
				string t_replacedStr = "";
				string t_srcReplacedStr = "";

				if(( Inst.phonemConsonant.ContainsKey(s_phoneme1) == false) || ( Inst.phonemConsonant.ContainsKey(s_phoneme2) == false ) )
				{
					t_score = 50;
				}
				else 
				{
					Inst.phonemConsonant.TryGetValue(s_phoneme1, out t_srcReplacedStr);
					Inst.phonemConsonant.TryGetValue(s_phoneme2, out t_replacedStr);

					if (t_srcReplacedStr.Equals(t_replacedStr))
					{
						t_score = 90;
					}
				}
			}
			return t_score;
		}// GetScoreConsonantCompared

		/// <summary>
		/// 比較解析の最大スコアの母音リストの作成
		/// </summary>
		/// <param name="t_shortVLst"></param>
		/// <param name="t_longVLst"></param>
		/// <returns></returns>
		private static float MakeMatchedVowelList(List<int> t_shortVLst, List<string> t_shortVStrLst,
													List<int> t_longVLst, List<string> t_longVStrLst,
													out List<int> t_maxScoreMatchedVowelLst)
		{
			// Greedily aligns each vowel of the shorter list with a vowel of the longer one, in
			// order. The output holds positions within t_longVLst, not phoneme indices, and the
			// return value is the sum of the chosen scores. The caller must make the short list no
			// longer than the long one.
			t_maxScoreMatchedVowelLst = new List<int>();

			int t_lastVowelLstIdx = 0;

			float t_scoreSum = 0;
			int t_sumCnt = 0;

			for (int m = 0; m < t_shortVLst.Count; ++m)
			{
				float t_maxMachedScore = -1;
				// Falls back to the first window position if no score beats -1; in practice every
				// vowel score is at least 60.
				int t_maxMachedScoreIdx = t_lastVowelLstIdx;
						
				// The window for vowel m ends at m plus the length difference, which leaves enough
				// long vowels for the remaining short ones. For example, with 2 short and 4 long
				// vowels, vowel 0 may use positions 0 to 2; if it takes 1, vowel 1 searches 2 to
				// 3. The previous pick was at most (m-1) plus the difference, so the window is
				// never empty.
				for ( ; t_longVLst.Count - t_shortVLst.Count - (t_lastVowelLstIdx - m) >= 0; t_lastVowelLstIdx++)
				{
					// Both lists are indirect: the vowel lists hold indices into the phoneme
					// string lists.
					float t_score = GetScoreVowelCompared( t_shortVStrLst[t_shortVLst[m]], t_longVStrLst[t_longVLst[t_lastVowelLstIdx]] );
					// Strict comparison keeps the earliest of equally scored positions, leaving
					// more room for the vowels that follow.
					if (t_maxMachedScore < t_score)
					{
						t_maxMachedScore = t_score;
						t_maxMachedScoreIdx = t_lastVowelLstIdx;
					}
				}

				t_maxScoreMatchedVowelLst.Add(t_maxMachedScoreIdx);
						
				// The next vowel searches only after the chosen one, keeping the alignment in
				// order.
				t_lastVowelLstIdx = t_maxMachedScoreIdx + 1;

				t_scoreSum += t_maxMachedScore;
				t_sumCnt++;
			}

			return t_scoreSum;

		}// MakeMatchedVowelList

		// ========================================
		/**
		 * @brief CMU Pronunciation Dictionary 音素リストに対する音素照合
		 */
		// ========================================
		/// <summary>
		/// CMU Pronunciation Dictionary 音素リストに対する音素照合
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <param name="s_VDataLst"></param>
		/// <param name="s_wordDic"></param>
		/// <returns></returns>
		private static VoiceLog VoiceMatchAnalysisByCMUDictionary(string s_srcStr, List<AI_PhonemeData> s_VDataLst, Dictionary<string, List<string>> s_wordDic)
		{
			// Scores the dictionary phonemes of s_srcStr against each transcript's phoneme list.
			// Vowels are aligned first, then the consonant runs between matched vowels, with
			// 10-point penalties for unmatched phonemes. Each transcript's average is weighted by
			// its probability and stretched by score band. The weighted mean plus fixed and
			// per-word bonuses becomes totalScore.
			VoiceLog t_voicLog = new VoiceLog();

			// ===== セリフに対する Carnegie Mellon University Pronunciation Dictionary の音素取得
			List<string> t_wordPhonemeLst = new List<string>();
			List<string> t_wrdDctnrySpltLst = new List<string>();
			string[] t_arrSrcStr = s_srcStr.Split(' ');

			{
				for( int m = 0 ; m < t_arrSrcStr.Length ; m ++ ) {
					// セリフに対する単語を音素さがす
					if (s_wordDic.ContainsKey(t_arrSrcStr[m].Trim()))
					{
						// Words missing from the dictionary add no phonemes, so an unknown word
						// shortens the list instead of failing.
						s_wordDic.TryGetValue(t_arrSrcStr[m], out t_wordPhonemeLst );

						for (int n = 0; n < t_wordPhonemeLst.Count; n++)
						{
							t_wrdDctnrySpltLst.Add(t_wordPhonemeLst[n]);
						}
					}
				}
			}

			// 先頭のValueに 0 を挿入する
			// ※CMU Dictionaryは母音始まりがなかったので、音素が母音始まりのサウンドExと仕様を合わせる。
			List<string> t_arrCmuDicPhonemeLst = new List<string>();
			// With the sentinel at index 0, both phoneme lists start with a vowel, so the
			// vowel-position lists always contain 0 and the first pair compares "000" with "000"
			// when it is chosen.
			t_arrCmuDicPhonemeLst.Insert( 0, INITIAL_VOWEL );
			for (int m = 0; m < t_wrdDctnrySpltLst.Count; m++)
			{
				t_arrCmuDicPhonemeLst.Add( t_wrdDctnrySpltLst[m] );
			}

			Debug.Log("VoiceMatchAnalysisByCMUDictionary.0.1" 
							+ "  s_srcStr: " + s_srcStr 
							+ "  : " + String.Join(", ", t_arrCmuDicPhonemeLst) 
							+ "  s_VDataLst.Count: " + s_VDataLst.Count );

			// Dictionaryデータの母音index収集
			List<int> t_longVLst = new List<int>();
			for (int m = 0; m < t_arrCmuDicPhonemeLst.Count; ++m)
			{
				if (Inst.phonemVowel.ContainsKey(t_arrCmuDicPhonemeLst[m]))
				{
					t_longVLst.Add(m);
				}
			}

			float t_confidenceSum = 0;
			float t_scoreTtlSum = 0;

			// Dictionary vs Transcript A vs Transcript B で照合が始まる
			for (int m = 0; m < s_VDataLst.Count;m++)
			{
				// Transcripts at or below probability 0.2, or with no phonemes, are left out of
				// both sums.
				if ((s_VDataLst[m].phonemeProb > 0.2f) && (s_VDataLst[m].phonemeLst.Count > 0))
				{
					// 返答・Dictionary双方に母音の位置を記録
					List<string> t_tarPhonemeLst = new List<string>();

					List<int> t_shortVLst = new List<int>();
					t_tarPhonemeLst.Insert(0, INITIAL_VOWEL);
					for (int n = 0; n < s_VDataLst[m].phonemeLst.Count; n++)
					{
						t_tarPhonemeLst.Add(s_VDataLst[m].phonemeLst[n]);
					}
					for (int n = 0; n < t_tarPhonemeLst.Count; ++n)
					{
						if (Inst.phonemVowel.ContainsKey(t_tarPhonemeLst[n]))
						{
							t_shortVLst.Add(n);
						}
					}

					// 返答・Dictionary 母音配列の作成
					// デフォルトでは返答側が短音素側
					List<int> t_shortVowelLst = t_shortVLst;
					List<int> t_longVowelLst = t_longVLst;
					List<string> t_shortVStrLst = t_tarPhonemeLst;
					List<string> t_longVStrLst = t_arrCmuDicPhonemeLst;

					// 長さ比較
					if (t_longVLst.Count < t_shortVLst.Count)
					{
						t_shortVowelLst = t_longVLst;
						t_longVowelLst = t_shortVLst;
						t_shortVStrLst = t_arrCmuDicPhonemeLst;
						t_longVStrLst = t_tarPhonemeLst;
					}

					// 母音のマッチングリストの作成
					List<int> t_maxScoreMatchedVowelLst = new List<int>();

					float t_scoreSum = MakeMatchedVowelList(t_shortVowelLst, t_shortVStrLst, 
													t_longVowelLst, t_longVStrLst, 
													out t_maxScoreMatchedVowelLst);

					// Starts as the number of vowel pairs and grows with each consonant
					// comparison; it is the divisor for the average score.
					int t_sumCnt = t_maxScoreMatchedVowelLst.Count;

					// 不足の母音リストの減点
					int t_blankCntPenalty = -10;
					// Each vowel on the long side left without a partner costs 10; with 5 long and
					// 3 short vowels this subtracts 20.
					t_scoreSum += (t_longVowelLst.Count - t_shortVowelLst.Count) * t_blankCntPenalty;

					// 母音間の子音の比較
					for (int n = 0; n < t_maxScoreMatchedVowelLst.Count; ++n)
					{
						int t_diffCnt_short;		// 母音間の文字数を格納する変数
						int t_diffCnt_long;
						int t_scrIdx_short;			// '短音素'側の比較開始idx
						int t_scrIdx_long;			// '長音素'側の比較開始idx

						List<string> t_subCnsntLst_Short = new List<string>();
						List<string> t_subCnsntLst_Long = new List<string>();

						// 母音の間に最大何音素が入っているか比較する
						if ( t_maxScoreMatchedVowelLst.Count > n + 1 ) {
							// 次の母音があるならば、現在の母音と次の母音の間の音素の数を比較
							t_diffCnt_short	= t_shortVowelLst[n + 1] - t_shortVowelLst[n] - 1;
							// The short side uses n and n+1 directly because its vowels map one to
							// one onto matched pairs, while the long side looks up its matched
							// positions. Both counts give the phonemes strictly between two
							// vowels; for example, vowels at indices 2 and 5 enclose 2.
							t_diffCnt_long  = t_longVowelLst[t_maxScoreMatchedVowelLst[n + 1]] - t_longVowelLst[t_maxScoreMatchedVowelLst[n]] - 1;
						} else {
							// 母音がこれで打ち止めならば、最後の母音のindexから最後のindexまでを比較対象とする
							t_diffCnt_short	= t_shortVStrLst.Count - t_shortVowelLst[n] - 1;
							// For the last matched vowel, the run extends to the end of the
							// phoneme list.
							t_diffCnt_long  = t_longVStrLst.Count - t_longVowelLst[t_maxScoreMatchedVowelLst[n]] - 1;
						}

						// 音素数比較で音素の少ない方（短音素側）をt_scrIdx_shortに代入
						if( t_diffCnt_short < t_diffCnt_long ) {
							t_diffCnt_short		= t_diffCnt_short;
							t_diffCnt_long		= t_diffCnt_long;
							// Run lengths decide the roles here, not vowel counts: after either
							// branch, t_subCnsntLst_Short never has more entries than
							// t_subCnsntLst_Long.
							t_scrIdx_short		= t_shortVowelLst[n];
							t_scrIdx_long		= t_longVowelLst[t_maxScoreMatchedVowelLst[n]];

							// t_scrIdx_short indexから導き出された母音間にある子音リストの作成
							for (int q = 0; q < t_diffCnt_short; q++)
							{
								t_subCnsntLst_Short.Add(t_shortVStrLst[q + t_shortVowelLst[n] + 1]);
							}
							// t_scrIdx_long indexから導き出された母音間にある子音リストの作成
							for ( int q = 0 ; q  < t_diffCnt_long ; q ++ ) {
								t_subCnsntLst_Long.Add(t_longVStrLst[q + t_longVowelLst[t_maxScoreMatchedVowelLst[n]] + 1]);
							}
						}
						// 音素数比較で音素の少ない方（長音素側）をt_scrIdx_shortに代入
						else {
							// Here the dictionary or transcript side called short has the longer
							// run, so the counts are swapped and the consonant lists are filled
							// from the opposite sides.
							int t_tmpDiffCnt	= t_diffCnt_short;
							t_diffCnt_short		= t_diffCnt_long;
							t_diffCnt_long		= t_tmpDiffCnt;
							t_scrIdx_short 		= t_longVowelLst[t_maxScoreMatchedVowelLst[n]];
							t_scrIdx_long		= t_shortVowelLst[n];

							// t_scrIdx_short indexから導き出された母音間にある子音リストの作成
							for( int q = 0 ; q < t_diffCnt_short ; q ++ ) {
								t_subCnsntLst_Short.Add(t_longVStrLst[q + t_longVowelLst[t_maxScoreMatchedVowelLst[n]] + 1]);
							}

							// t_scrIdx_long indexから導き出された母音間にある子音リストの作成
							for( int q = 0 ; q < t_diffCnt_long ; q ++ ) {
								t_subCnsntLst_Long.Add(t_shortVStrLst[q + t_shortVowelLst[n] + 1]);
							}
						}

						// 母音間の子音リストのどちらかが無い場合の処理
						if( ( t_subCnsntLst_Short.Count == 0 ) || ( t_subCnsntLst_Short.Count == 0 ) ) {
							// When the shorter run is empty, this penalty and the one after the
							// branch both apply, so each consonant on the other side costs 20; two
							// unpaired consonants subtract 40.
							t_scoreSum	+= ( t_subCnsntLst_Long.Count - t_subCnsntLst_Short.Count ) * t_blankCntPenalty;
						}
						else {
							// 比較数が長い方に合わせて照合していく
							int t_longScrIdx = 0;

							// The same in-order greedy window as MakeMatchedVowelList, applied to
							// the consonants between one vowel pair; each short consonant adds its
							// best score and one count to the average.
							for( int q = 0 ; q < t_diffCnt_short ; q ++ ) {

								// 音素のマッチングスコア比較用変数
								float t_maxMachedScore = -1;
								int t_maxMachedScoreIdx = t_longScrIdx;

								// マッチング比較処理開始
								for( ; t_diffCnt_long - t_diffCnt_short - ( t_longScrIdx - q ) >= 0 ; t_longScrIdx ++ ) {

									float t_score	= GetScoreConsonantCompared( t_subCnsntLst_Short[q], t_subCnsntLst_Long[t_longScrIdx] );

									// 最高得点の更新
									if( t_maxMachedScore < t_score ) {
										t_maxMachedScore	= t_score;
										t_maxMachedScoreIdx	= t_longScrIdx;
									}
								} // マッチング比較処理終了

								// The next consonant searches only after the one just chosen.
								t_longScrIdx	= t_maxMachedScoreIdx + 1;

								t_scoreSum						+= t_maxMachedScore;
								t_sumCnt++;
							}
						}

						// 子音数の差の分、減点
						t_scoreSum				+= ( t_subCnsntLst_Long.Count - t_subCnsntLst_Short.Count ) * t_blankCntPenalty;
					}

					float t_confidenceWeight = (float)s_VDataLst[m].phonemeProb;
					// Because the sentinel vowel gives at least one matched pair, t_sumCnt is at
					// least 1 and the division is defined.
					float t_avr = t_scoreSum / t_sumCnt;	// スコアの平均値
					 
					// Stretch factor for the high bands; an average of 95 gives 2.5, which makes
					// the multiplier 7.5. For averages of 70 and above, the added term is
					// positive, so the Max below always takes the sum.
					float t_expRoot = (t_avr - 60f) / 14f;

					Debug.Log("VoiceMatchAnalysisByCMUDictionary.6.4" + "  t_scoreSum: " + t_scoreSum + "  t_sumCnt: " + t_sumCnt + "  avr: " + t_avr + "  t_expRoot: " + t_expRoot + "  t_confidenceWeight: " + t_confidenceWeight);

					// A perfect average replaces everything gathered so far with 100 at weight 1
					// and stops, so the final score becomes 100 plus the bonuses.
					if(t_avr >= 100) {
						// 完全一致のため以降の計算不要
						t_scoreTtlSum = 100;
						t_confidenceSum = 1f;

						break;
					}
					else if( t_avr >= 90 ) {
						// An average of 85 falls in the next band: the stretch factor is 25/14,
						// about 1.79, giving a multiplier of about 4.79.
						t_confidenceWeight *= Math.Max(5 + t_expRoot, 5);
					} else if( t_avr >= 80 ) {
						t_confidenceWeight *= Math.Max( 3 + t_expRoot, 3 );
					} else if( t_avr >= 70 ) {
						t_confidenceWeight *= Math.Max( 1 + t_expRoot, 1 );
					} else if ( t_avr <= 40 ) {
						// Low averages reduce the weight linearly; an average of 10 gives 1 -
						// 30/60 = 0.5. Averages between 40 and 70 keep their raw probability as
						// the weight.
						t_confidenceWeight *= Math.Min(1.0f - ((40f - t_scoreSum / t_sumCnt) / 60f), 1f);
					}

					// 加点なし
					int t_bonus			= 0;
					// With t_bonus at 0, this equals the plain average t_avr.
					float t_rsvnAvr		= ( t_scoreSum + 100 * t_bonus ) / ( t_sumCnt + t_bonus );
					// Accumulates a weighted mean: the result is later divided by t_confidenceSum.
					t_scoreTtlSum		+= t_rsvnAvr * t_confidenceWeight;
					t_confidenceSum		+= t_confidenceWeight;

					Debug.Log("VoiceMatchAnalysisByCMUDictionary.7" 
						+ "  m: " + m + "    t_tarPhonemeLst : " + String.Join(", ", t_tarPhonemeLst) +
					"  t_expRoot: " + t_expRoot + "  t_avr: " 
					+ t_avr + "  rsvnAvr: " + t_rsvnAvr 
					+ "  phonemeProb: " + s_VDataLst[m].phonemeProb 
					+ "  t_confidenceWeight: " + t_confidenceWeight 
					+ "  t_scoreSum: " + t_scoreSum 
					+ "  t_sumCnt: " + t_sumCnt );
				}
			}

			// 重み付きスコアにする
			float t_weakRcgnBonus = 0;
			float t_totalScore = 0;
			string[] t_scrStrSplt = s_srcStr.Split(' ');
			int stCnt = t_scrStrSplt.Length;
			for (int m = 0; m < stCnt; m++)
			{
				// Each word's bonus is scaled by 100 and spread over the word count; in a
				// four-word sentence, one word with bonus 0.2 adds 5 points.
				t_weakRcgnBonus += GetWeakRecognitionWordBonus(t_scrStrSplt[m].Trim()) * 100 / stCnt;
			}
			float t_defaultBonus = 12 ;
			if (t_confidenceSum > 0)
			{
				// With no qualifying transcript, t_confidenceSum stays 0 and totalScore stays 0
				// instead of dividing by zero. Scores are not capped here, so the fixed 12 can
				// push a result above 100.
				t_totalScore = t_scoreTtlSum / t_confidenceSum + t_defaultBonus + t_weakRcgnBonus;
			}

			t_voicLog.orgnSntnc = s_srcStr;
			t_voicLog.totalScore = t_totalScore;

			Debug.Log("VoiceMatchAnalysisByCMUDictionary.8" + "  t_totalScore: " + t_totalScore + "  t_scoreTotalSum: " + t_scoreTtlSum + "  t_confidenceSum: " + t_confidenceSum 
						+ "  t_defBonus: " + t_defaultBonus + "  t_weakRcgnBonus: " + t_weakRcgnBonus);
			
			return t_voicLog;

		}// VoiceMatchAnalysisByCMUDictionary

		// ========================================
		/**
		 * @brief CMU Pronunciation Dictionary 文字列リストに対する音素照合
		 */
		// ========================================
		/// <summary>
		/// CMU Pronunciation Dictionary 文字列リストに対する音素照合
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <param name="s_trnscrptLst"></param>
		/// <returns></returns>
		private static VoiceLog VoiceMatchAnalysisByTranscriptCMUDictionary(string s_srcStr, List<AI_Transcript> s_trnscrptLst, Dictionary<string, List<string>> s_wordDic)
		{
			// 文字列のリストであるコレクションをAI_PhonemeDataリストに変換
			List<AI_PhonemeData> t_vDataLst = new List<AI_PhonemeData>();
			{
				// Converts each transcript into phonemes by dictionary lookup, word by word, so
				// VoiceMatchAnalysisByCMUDictionary can treat every transcript alike.
				for (int m = 0; m < s_trnscrptLst.Count; m++)
				{
					List<string> t_arrCmuDicPhonemeLst = new List<string>();
					List<string> t_wordPhonemeLst = new List<string>();
					// A fresh phoneme list per transcript matters because the list object itself
					// is stored in the AI_PhonemeData below.
					string[] t_arrTrnsStr = s_trnscrptLst[m].transcript.Split(' ');

					for (int n = 0; n < t_arrTrnsStr.Length; n++)
					{
						// セリフに対する単語を音素さがす
						if (s_wordDic.ContainsKey(t_arrTrnsStr[n].Trim()))
						{
							// Unknown words add nothing; a transcript with no known words gets an
							// empty list and is then skipped by the phoneme-count check.
							s_wordDic.TryGetValue(t_arrTrnsStr[n], out t_wordPhonemeLst);

							for (int p = 0; p < t_wordPhonemeLst.Count; p++)
							{
								t_arrCmuDicPhonemeLst.Add(t_wordPhonemeLst[p]);
							}
						}
					}

					Debug.Log("VoiceMatchAnalysisByTranscriptCMUDictionary.1" + "  t_trnsStr: " + String.Join(" ", t_arrTrnsStr) + "  t_trnsStr CMUD: " + String.Join(" ", t_arrCmuDicPhonemeLst) + "  confidence: " + s_trnscrptLst[m].confidence);

					// 返答のデータのAI_PhonemeDataクラスの生成と格納
					{
						AI_PhonemeData t_VData = new AI_PhonemeData();
						t_VData.phonemeLst = t_arrCmuDicPhonemeLst;
						// The recognizer's confidence becomes the phoneme probability that filters
						// and weights this transcript.
						t_VData.phonemeProb = s_trnscrptLst[m].confidence;
						t_vDataLst.Add(t_VData);
					}

				}

				// VoiceMatchAnalysisByCMUDictionaryでの解析へ
				return VoiceMatchAnalysisByCMUDictionary( s_srcStr, t_vDataLst, s_wordDic );
			}// 文字列から発音リストへの変更処理終了
		}// VoiceMatchAnalysisByTranscriptCMUDictionary

		// ========================================
		/**
		 * @brief 弱い認識の獲得ワード取得
		 */
		// ========================================
		/// <summary>
		/// 弱い認識の獲得ワード取得
		/// </summary>
		/// <param name="s_word"></param>
		/// <returns></returns>
		private static float GetWeakRecognitionWordBonus(string s_word)
		{
			// Stays 0 when the word has no entry.
			float t_bonus = 0;
			if (Inst.dicWeakRcgntnWord.ContainsKey(s_word))
			{
				Inst.dicWeakRcgntnWord.TryGetValue(s_word, out t_bonus);
			}
			return t_bonus;
		}// GetWeakRecognitionWordBonus

		// ========================================
		/**
		 * @brief サウンドEXでの解析
		 */
		// ========================================
		/// <summary>
		/// サウンドEXで音素構成をシミュレートし、スコアを算出する
		/// </summary>
		/// <returns></returns>
		public static VoiceLog VoiceMatchAnalysisBySoundex(string s_srcStr, List<AI_Transcript> s_trnscrptLst)
		{
			// 解析結果を格納する変数
			VoiceLog t_voicLog = new VoiceLog();
			// Scores s_srcStr against every transcript above confidence 0.2 in two passes, word by
			// word and then as one joined word. The best score from either pass, together with its
			// transcript and confidence, ends up in the returned VoiceLog.
			t_voicLog.orgnSntnc = s_srcStr;

			string[] t_splitTextLib = { " " };
			// Normalizes the whole sentence before splitting, so number words become digits and
			// punctuation is gone; RemoveEmptyEntries discards empty pieces.
			string[] t_scrRstStrSpltLst = GenerateString(s_srcStr).Split(t_splitTextLib, StringSplitOptions.RemoveEmptyEntries);

			// s_srcStr を サウンドexで照合できるように加工
			List<string> t_srcGenStrLst = new List<string>();
			List<string> t_srcSoundexStrLst = new List<string>();
			string t_soundexStr = "";
			for (int m = 0; m < t_scrRstStrSpltLst.Length; m++)
			{
				string t_genStr = GenerateString(t_scrRstStrSpltLst[m]);
				t_srcGenStrLst.Add(t_genStr);
				// Codes are lowercased and stripped of '*' so CheckSoundexSimilarityCount compares
				// plain characters.
				t_soundexStr = GetSoundex(t_genStr).ToLower();
				t_soundexStr= t_soundexStr.Replace("*", "");
				t_srcSoundexStrLst.Add(t_soundexStr);
			}

			// s_trnscrptLst を サウンドexで照合できるように加工
			List<List<string>> t_vcGenSntncLst = new List<List<string>>();
			List<List<string>> t_vcSoundexSntncLst = new List<List<string>>();
			for (int m = 0; m < s_trnscrptLst.Count; m++)
			{
				// Transcript words come from normalizing the whole transcript; they are not
				// normalized again one by one.
				string[] t_vcRstStrSpltLst = GenerateString(s_trnscrptLst[m].transcript).Split(t_splitTextLib, StringSplitOptions.RemoveEmptyEntries);

				List<string> t_genStrLst = new List<string>();
				List<string> t_soundexStrLst = new List<string>();

				// 返答 
				for (int n = 0; n < t_vcRstStrSpltLst.Length; n++)
				{
					t_genStrLst.Add(t_vcRstStrSpltLst[n]);
					t_soundexStr = GetSoundex(t_vcRstStrSpltLst[n]).ToLower();
					t_soundexStr = t_soundexStr.Replace("*", "");
					t_soundexStrLst.Add(t_soundexStr);
				}

				t_vcGenSntncLst.Add(t_genStrLst);
				t_vcSoundexSntncLst.Add(t_soundexStrLst);
			}

			for (int m = 0; m < s_trnscrptLst.Count; m++)
			{
				// 信頼度の高い文章のみ判定する
				if( s_trnscrptLst[m].confidence > 0.2f ) {
					// 判定アルゴリズムにかける
					float t_matchScore = GetHighMatchScore(t_srcGenStrLst, t_vcGenSntncLst[m],
															t_srcSoundexStrLst, t_vcSoundexSntncLst[m]);

					// With <=, a later transcript with an equal score replaces the earlier one;
					// accuracy and rcgtnConfidence both take that transcript's confidence.
					if (t_voicLog.totalScore <= t_matchScore)
					{
						// confidence数値の記録
						t_voicLog.accuracy = t_voicLog.rcgtnConfidence = (float)s_trnscrptLst[m].confidence;

						// 結果の記録
						t_voicLog.similarSntnc = s_trnscrptLst[m].transcript;
						t_voicLog.totalScore = t_matchScore;
					}
				}
			} // 判定アルゴリズム終了
			//
			// 文章全体を1語として照合するアルゴリズム
			//
			t_scrRstStrSpltLst = GenerateString(s_srcStr).Split(t_splitTextLib, StringSplitOptions.RemoveEmptyEntries);

			// s_srcStr を サウンドexで照合できるように加工
			List<string> t_src2GenStrLst = new List<string>();
			List<string> t_src2SoundexStrLst = new List<string>();
			t_soundexStr = "";

			{
				// With no spaces left, the number-word replacements in GenerateString cannot apply
				// again; only lowercasing and punctuation removal take effect.
				string t_genStr = GenerateString(string.Join("", t_scrRstStrSpltLst));
				t_src2GenStrLst.Add(t_genStr);

				t_soundexStr = GetSoundex(t_genStr).ToLower();

				t_soundexStr = t_soundexStr.Replace("*", "");
				t_src2SoundexStrLst.Add(t_soundexStr);
			}

			// s_trnscrptLst を サウンドexで照合できるように加工
			List<List<string>> t_vc2GenSntncLst = new List<List<string>>();
			List<List<string>> t_vc2SoundexSntncLst = new List<List<string>>();
			for (int m = 0; m < s_trnscrptLst.Count; m++)
			{
				string[] t_vcRstStrSpltLst = GenerateString(s_trnscrptLst[m].transcript).Split(t_splitTextLib, StringSplitOptions.RemoveEmptyEntries);

				List<string> t_genStrLst = new List<string>();

				// 返答 
				t_genStrLst.Add(string.Join("", t_vcRstStrSpltLst));
				t_vc2GenSntncLst.Add(t_genStrLst);

				// An empty transcript joins to "", which GetSoundexFrontStep turns into "9999", so
				// a code is produced even then.
				t_soundexStr = GetSoundex(t_vc2GenSntncLst[m][0]).ToLower();
				t_soundexStr = t_soundexStr.Replace("*", "");
				List<string> t_soundexStrLst2 = new List<string>();
				t_soundexStrLst2.Add(t_soundexStr);
				t_vc2SoundexSntncLst.Add(t_soundexStrLst2);
			}

			for (int m = 0; m < s_trnscrptLst.Count; m++)
			{
				// 信頼度の高い文章のみ判定する
				if (s_trnscrptLst[m].confidence > 0.2f )
				{
					// 判定アルゴリズムにかける
					float t_2matchScore = GetHighMatchScore(t_src2GenStrLst, t_vc2GenSntncLst[m],
															t_src2SoundexStrLst, t_vc2SoundexSntncLst[m]);

					// Competes with the first pass's result in the same fields, so the returned
					// score is the best over both passes and all qualifying transcripts.
					if (t_voicLog.totalScore <= t_2matchScore)
					{
						// confidence数値の記録
						t_voicLog.accuracy = t_voicLog.rcgtnConfidence = (float)s_trnscrptLst[m].confidence;

						// 結果の記録
						t_voicLog.similarSntnc	= s_trnscrptLst[m].transcript;
						t_voicLog.totalScore	= t_2matchScore;

						Debug.Log("SpeechRecognitionAnalysis.VoiceMatchAnalysisBySoundex.5.1.for  m: " + m 
									+ "  totalScore: " + t_voicLog.totalScore + "  accuracy: " + t_voicLog.accuracy + "  totalScore: " + t_voicLog.totalScore + "  similarSntnc: " + t_voicLog.similarSntnc );
					} 
				}
			} // 判定アルゴリズム終了

			Debug.Log("SpeechRecognitionAnalysis.VoiceMatchAnalysisBySoundex.5.2" 
						+ "  totalScore: " + t_voicLog.totalScore + "  accuracy: " + t_voicLog.accuracy + "  totalScore: " + t_voicLog.totalScore + "  similarSntnc: " + t_voicLog.similarSntnc );

			return t_voicLog;
		}// VoiceMatchAnalysisBySoundex

		// ========================================
		/**
		 * @brief 返答文章の各単語に最も一致する単語を求め、一致スコアを返却する
		 */
		// ========================================
		private static float GetHighMatchScore(List<string>	t_srcGenStrLst	, List<string> t_vcGenSntncLst, 
												List<string>	t_srcSoundexStrLst, List<string> t_vcSoundexSntncLst)
		{
			// For every transcript word, finds the source word with the best product of code-match
			// rate and spelling-match rate, then sums the counts of those best pairs. Each rate is
			// smoothed and floored, and the result is also scaled by how close the two word counts
			// are. A return value lies between 50 times the word-count rate and 100.
			List<int> t_soundexMatchCntMaxLst	= new List<int>();
			List<int> t_soundexLongCntMaxLst	= new List<int>();
			
			List<int> t_spellMatchCntMaxLst	= new List<int>();
			List<int> t_spellLongCntMaxLst	= new List<int>();

			List<int> t_indexlMaxLst		= new List<int>();

			List<string> t_debugMacSStrLst	= new List<string>();

			for (int n = 0; n < t_vcSoundexSntncLst.Count; ++n)
			{
				List<int> t_soundexMatchCntLst = new List<int>();

				List<int> t_soundexLongCntLst = new List<int>();

				List<int> t_spellMatchCntLst = new List<int>();

				List<int> t_spellLongCntLst = new List<int>();

				// n番目の返答単語のサウンドexデータと検索文章の各単語の一致数を求める
				for (int p = 0; p < t_srcSoundexStrLst.Count; ++p)
				{
					// Each rate uses the longer of the two lengths as its denominator; codes are
					// at least four characters because GetSoundex pads them.
					int t_bodySndxMaxCnt = Math.Max(t_srcSoundexStrLst[p].Length, t_vcSoundexSntncLst[n].Length);
					int t_soundexMatchCnt1 = CheckSoundexSimilarityCount(t_srcSoundexStrLst[p], t_vcSoundexSntncLst[n], 10, 0);

					int t_bodySpllCnt = Math.Max(t_srcGenStrLst[p].Length, t_vcGenSntncLst[n].Length);
					int t_spellMatchCnt1 = GetMatchSpellCount(t_srcGenStrLst[p], t_vcGenSntncLst[n]);

					t_soundexLongCntLst.Add(t_bodySndxMaxCnt);
					t_soundexMatchCntLst.Add(t_soundexMatchCnt1);

					t_spellLongCntLst.Add(t_bodySpllCnt);
					t_spellMatchCntLst.Add(t_spellMatchCnt1);

					Debug.Log("SpeechRecognitionAnalysis.GetHighMatchScore.1.2.for  n: " + n + "  p: " + p + "  soundexMatch: " + t_soundexMatchCnt1 + "  spellMatch: " + t_spellMatchCnt1 +
							"   t_vcSoundexSntncLst[m][n]: " + t_vcSoundexSntncLst[n] + "  t_srcSoundexStrLst[p]: " + t_srcSoundexStrLst[p]);
				}

				// 一番一致率が高い単語の記録
				float t_matchRateHigh = 0f;
				int t_highIdx = 0;

				for (int p = 0; p < t_srcSoundexStrLst.Count; ++p)
				{

					float t_soundexMtchRte	= (float)t_soundexMatchCntLst[p] / (float)t_soundexLongCntLst[p];
					float t_spellMtchRte	= (float)t_spellMatchCntLst[p] / (float)t_spellLongCntLst[p];
					float t_matchScore		= t_soundexMtchRte * t_spellMtchRte;

					// With <=, the later of equally good source words wins, including when every
					// product is 0.
					if ( t_matchRateHigh <= t_matchScore )
					{
						t_matchRateHigh		= t_matchScore;
						t_highIdx			= p;
					}
					Debug.Log("SpeechRecognitionAnalysis.GetHighMatchScore.1.2.1.for  n: " + n + "  p: " + p + "  t_highIdx: " + t_highIdx
								+ "  t_matchScore: " + t_matchScore + "  t_soundMatchRate: " + t_soundexMtchRte + "  t_spellMatchRate: " + t_spellMtchRte
								+ "  t_matchScore: " + t_matchScore + "  t_soundexMatchCntLst[p]: " + t_soundexMatchCntLst[p] + "  t_soundexLongCntLst[p]: " + t_soundexLongCntLst[p]
								+ "  t_spellMatchCntLst[p]: " + t_spellMatchCntLst[p] + "  t_spellLongCntLst[p]: " + t_spellLongCntLst[p]);
				}

				// 最大値を記録
				t_soundexMatchCntMaxLst.Add(t_soundexMatchCntLst[t_highIdx]);
				t_soundexLongCntMaxLst.Add(t_soundexLongCntLst[t_highIdx]);
				t_spellMatchCntMaxLst.Add(t_spellMatchCntLst[t_highIdx]);
				t_spellLongCntMaxLst.Add(t_spellLongCntLst[t_highIdx]);

				// 一致率最大値の単語のIndexを記録
				t_indexlMaxLst.Add(t_highIdx);
				t_debugMacSStrLst.Add(t_srcGenStrLst[t_highIdx]);

				Debug.Log("SpeechRecognitionAnalysis.VoiceMatchAnalysisBySoundex.1.2.2.for  n: " + n + "  t_highIdx: " + t_highIdx + "  t_debugHighSrc: " + t_srcGenStrLst[t_highIdx]);
			}

			// 各最大マッチ単語に対してのマッチ数を合算
			int soundexMatchAllCnt	= 0;
			int soundexLongAllCnt	= 0;
			int spellMatchAllCnt		= 0;
			int spellLongAllCnt		= 0;

			for (int n = 0; n < t_soundexMatchCntMaxLst.Count; ++n)
			{
				soundexMatchAllCnt	+= t_soundexMatchCntMaxLst[n];
				soundexLongAllCnt	+= t_soundexLongCntMaxLst[n];
				spellMatchAllCnt		+= t_spellMatchCntMaxLst[n];
				spellLongAllCnt		+= t_spellLongCntMaxLst[n];
			}

			// Smoothing constants: adding 2.6 above and 2 below lifts any rate, so zero matches
			// still give a rate well above 0.
			float t_psudSntnceWeight			= 2f;
			float t_psudMacSntnceWeight			= 2.6f;

			// ============================================
			// 単語数マッチ率
			// ============================================
			int t_wordLongCnt	= Math.Max( t_srcGenStrLst.Count, t_vcGenSntncLst.Count );
			int t_wordShortCnt	= Math.Min( t_srcGenStrLst.Count, t_vcGenSntncLst.Count );
			// For example, 3 source words against 6 transcript words give (3 + 2.6) / (6 + 2) =
			// 0.7, while equal counts give at least 1 and are capped.
			float t_wordCntMatchRate = Math.Min( 1f, ( t_wordShortCnt + t_psudMacSntnceWeight ) / ( t_wordLongCnt + t_psudSntnceWeight ) );

			Debug.Log("SpeechRecognitionAnalysis.VoiceMatchAnalysisBySoundex.1.3.for   t_wordCntMatchRate: " + t_wordCntMatchRate 
			+ "  t_vcGenSntncLst: " + String.Join(" ", t_vcGenSntncLst) 
			+ "  t_debugHighSrc str: " + String.Join(" ", t_debugMacSStrLst)
			+ "  srcSoundex str: " + String.Join(" ", t_srcSoundexStrLst)
			+ "  vcSoundex str: " + String.Join(" ", t_vcSoundexSntncLst)
			+ "  t_wordLongCnt: " + t_wordLongCnt + "  t_wordShortCnt: " + t_wordShortCnt );

			// ============================================
			// サウンドexでのマッチ率
			// ============================================
			float soundexMatchRate = Math.Min( 1f, (soundexMatchAllCnt + t_psudMacSntnceWeight) / (soundexLongAllCnt + t_psudSntnceWeight)+0.2f);

			// ============================================
			// スペルマッチ率
			// ============================================
			float spellMatchRate			= Math.Min( 1f, ( ( spellMatchAllCnt + t_psudMacSntnceWeight ) / ( spellLongAllCnt + t_psudSntnceWeight ) ) +0.25f );


			// Halving the product and adding 0.5 keeps the score at 50 or more before word-count
			// scaling: a total mismatch with equal word counts gives (0.63 × 0.77 / 2 + 0.5) ×
			// 100, about 74.4, and identical words such as "cat" against "cat" give 100.
			float t_totalMatchScore		= Math.Min( 100, ( Math.Min( 1, soundexMatchRate ) * Math.Min( 1, spellMatchRate ) / 2 + 0.5f ) * t_wordCntMatchRate * 100 );

			Debug.Log("SpeechRecognitionAnalysis.VoiceMatchAnalysisBySoundex.1.4.1.for  t_ttlHighSoundexMatchCnt: " + soundexMatchAllCnt + "  t_ttlHighSoundexLongCnt: " + soundexLongAllCnt 
					+ "  t_ttlHighSoundexMatchRate: " + soundexMatchRate );
			Debug.Log("SpeechRecognitionAnalysis.VoiceMatchAnalysisBySoundex.1.4.2.for  t_ttlHighSpellMatchCnt: " + spellMatchAllCnt + "  t_ttlHighSpellLongCnt: " + spellLongAllCnt
					+ "  t_ttlHighSpellMatchRate: " + spellMatchRate );
			Debug.Log("SpeechRecognitionAnalysis.VoiceMatchAnalysisBySoundex.1.4.3.for  t_ttlHighMatchScore: " + t_totalMatchScore );

			return t_totalMatchScore;
		}// GetHighMatchScore

		// ========================================
		/**
		 * @brief スペル一致数取得
		 */
		// ========================================
		/// <summary>
		/// 2つの文字列で共通する文字の数を求める
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <param name="s_tarStr"></param>
		/// <returns></returns>
		private static int GetMatchSpellCount(string s_srcStr, string s_tarStr)
		{
			// Counts the shared characters of two strings as a multiset: each source character
			// uses up the first equal character left in a working copy of the target. For example,
			// "hello" against "yellow" gives 4 (e, l, l, o), and "h" finds no match.
			int t_matchCnt = 0;
			string t_tempStrSrc = s_tarStr;

			/* Step.1 s_srcStrから t_tempStrSrc を差し引き可能な文字列の数を求める。*/
			{
                string t_newTempStr;

				int lngth = s_srcStr.Length;
				for (int n = 0; n < lngth; ++n)
				{
					int lngth1 = t_tempStrSrc.Length;
					for (int p = 0; p < lngth1; ++p)
					{
						if (s_srcStr[n] == t_tempStrSrc[p])
						{
							// カウント検知
							t_matchCnt++;

							// 壊したindex
							t_newTempStr = "";

							// 壊したindex以下の文字列を足す
							if (p >= 1)
							{
								// Rebuilds the copy without position p, so a target character is
								// counted at most once.
								t_newTempStr = t_tempStrSrc.Substring(0, p);
							}

							// 壊したindex以上の文字列を足す
							if ((p + 1 ) < t_tempStrSrc.Length)
							{
								t_newTempStr += t_tempStrSrc.Substring( (p + 1) , t_tempStrSrc.Length - (p+1));
							}

							// 元データを壊す処理
							t_tempStrSrc = t_newTempStr;

							// Only the first equal character is removed for each source character.
							break;
						}
					}
				}
			}

			return t_matchCnt;
		}// GetMatchSpellCount

		/// <summary>
		/// 2つの文字列の音節の一致率を求める
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <param name="s_tarStr"></param>
		/// <returns></returns>
		public static float CheckSyllableSimilarity(string s_srcStr, string s_tarStr)
		{
			// Splits both coded strings into segments ending at each '*', compares segments in
			// order without regard to case, and returns the matches divided by the number of
			// source segments. For example, "banana" gives segments "b*", "5*", "5*" and "bandana"
			// gives "b*", "53*", "5*", so the result is 2/3.
			float t_matchPercent = 0;       // return：一致率

			int t_matchCnt = 0;             // 一致音節数
			int t_sntncSylbleCnt = 0;       // 音節数

			// 音声解析の結果を音節ごとに分割
			string t_asSoundex = SpeechRecognitionAnalysis.GetSoundexFrontStep(s_srcStr);

			// 比較の元となるテキストを符号ごとに分割
			string t_compbSoundex = SpeechRecognitionAnalysis.GetSoundexFrontStep(s_tarStr);

			int t_asIdx = 0;             // 照合する文章の照合している文字
			int t_asIdxOffset = 0;

			int t_compIdx = 0;           // 比較用文章の照合している文字
			int t_compIdxOffset = 0;

			while( t_asIdx < t_asSoundex.Length && t_asIdx >= 0) {

				// Each source segment runs from the current index to the next '*' inclusive.
				t_asIdxOffset = t_asSoundex.IndexOf('*',t_asIdx);
				if (t_asIdxOffset >= 0)
				{
					// マッチング用文字列取得
					if (t_compIdx < t_compbSoundex.Length && t_compIdx >= 0) {
						// Once the target has no '*' left, its index stops moving, and the
						// remaining source segments count only toward the divisor.
						t_compIdxOffset = t_compbSoundex.IndexOf('*',t_compIdx);
						if (t_compIdxOffset >= 0)
						{
							string asChangeStr = t_asSoundex.Substring(t_asIdx, t_asIdxOffset - t_asIdx + 1);
							string tChangeStr = t_compbSoundex.Substring(t_compIdx, t_compIdxOffset - t_compIdx + 1);

							if (asChangeStr.ToLower().Equals(tChangeStr.ToLower()))
							{
								t_matchCnt++;
							}

							t_compIdx = t_compIdxOffset + 1;
						}
					}

					t_asIdx = t_asIdxOffset + 1;

				}
				else
				{
					// With no '*' left in the source, its whole remainder is compared with the
					// whole target remainder as one final segment; both indices then jump to the
					// end so the loop stops.
					string asChangeStr = t_asSoundex.Substring(t_asIdx, t_asSoundex.Length - t_asIdx);
					string tChangeStr = t_compbSoundex.Substring(t_compIdx, t_compbSoundex.Length - t_compIdx);

					if (asChangeStr.ToLower().Equals(tChangeStr.ToLower()))
					{
						t_matchCnt++;
					}

					t_asIdx = t_asIdxOffset = t_asSoundex.Length;
					t_compIdx = t_compIdxOffset = t_compbSoundex.Length;
				}

				// Counts every source segment, matched or not, as the divisor.
				t_sntncSylbleCnt += 1;
			}

			// ==== <一致率の算出>
			if( t_sntncSylbleCnt > 0 ) t_matchPercent = (float)t_matchCnt / (float)t_sntncSylbleCnt;
			// ==== </一致率の算出>

			return t_matchPercent;      // return：一致率
		}// CheckSyllableSimilarity

		/// <summary>
		/// サウンドexを取得する
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <returns></returns>
		public static string GetSoundex(string s_srcStr)
		{
			// Builds a code from GetSoundexFrontStep: the first character is kept, and each digit
			// is added unless it equals the last kept character with no vowel marker between them;
			// codes shorter than four are padded with '0' and longer ones are left whole. For
			// example, "summer" gives "s*55*6" and then "s560", while "banana" gives "b*5*5*" and
			// then "b550".
			string t_tempStr = GetSoundexFrontStep(s_srcStr);

			// GetSoundexFrontStep never returns an empty string, since empty input yields "9999",
			// so index 0 exists.
			string t_soundex = t_tempStr[0].ToString();

			bool t_split = true;

			int t_soundexPos = 0;

			int lngth = t_tempStr.Length;
			for (int n = 1; n < lngth; ++n)
			{
				if (t_tempStr[n].Equals('*'))
				{
					// A vowel marker is never copied, but it lets the next digit repeat the
					// previous one.
					t_split = false;
					continue;
				}

				// Compares with the last character appended so far, not the previous input
				// character.
				if (!t_soundex[t_soundexPos].ToString().ToLower().Equals(t_tempStr[n].ToString().ToLower()))
				{
					t_soundex += t_tempStr[n].ToString();
					t_soundexPos++;
				}
				else if (!t_split)
				{
					t_soundex += t_tempStr[n].ToString();
					t_soundexPos++;
				}
				t_split = true;
			}

			for (int n = t_soundex.Length; n < 4; ++n)
			{
				t_soundex += "0";
			}

			return t_soundex;
		}// GetSoundex

		/// <summary>
		/// サウンドexの前段階の文字列を取得する (ex. 先頭が' e 'の場合は' i ')
		/// </summary>
		/// <param name="s_srcStr"></param>
		/// <returns></returns>
		public static string GetSoundexFrontStep(string s_srcStr)
		{
			// Empty input gets a fixed code so that callers indexing the first character still
			// work.
			if (s_srcStr == "")
			{
				return "9999";
			}

			// Rebuilt on every call, into the shared static fields.
			arrSoundexSpell = new List<List<string>>{
				new List<string>{"b", "f", "p", "v"},
				new List<string>{"c", "g", "j", "k", "q", "s", "x", "z"},
				new List<string>{"d", "t"},
				new List<string>{"l"},
				new List<string>{"m", "n"},
				new List<string>{"r"}
			};

			arrVowel = new List<string> { "a", "e", "i", "o", "u" };

			string t_scndyStr = "";

			// The first character is kept as a letter, not a digit; only 'e' and 't' are swapped,
			// to 'i' and 'p' respectively.
			t_scndyStr = s_srcStr[0].ToString();	// 最初の文字は文字のままを格納
			if (t_scndyStr.Equals("e"))	// 最初の文字が 'e' だった場合、'i' に置き換え
			{
				t_scndyStr = "i";
			}

			if (t_scndyStr.Equals("t"))	// 最初の文字が 't' だった場合、'p' に置き換え
			{
				t_scndyStr = "p";
			}

			string repl = "";
			for (int n = 1; n < s_srcStr.Length; ++n)
			{
				int lngth = arrSoundexSpell.Count;
				bool thru = false;

				for (int p = 0; p < lngth; ++p)
				{
					// A character found in group p becomes the digit p+1; for example "s" in the
					// second group gives "2" and "n" in the fifth gives "5".
					if (StringUtil.IsFoundMatched(s_srcStr[n].ToString(), arrSoundexSpell[p], false))
					{
						repl = (p + 1).ToString();
						t_scndyStr += repl;
						thru = true;
						break;
					}
				}
				// Characters in no group become '*' when they are vowels and are otherwise
				// dropped, which removes h, w, y, digits and spaces after the first position.
				if (!thru)
				{
					if (StringUtil.IsFoundMatched(s_srcStr[n].ToString(), arrVowel, false))
					{
						repl = "*";
						t_scndyStr += repl;
					}
				}
			}
			return t_scndyStr;
		}// GetSoundexFrontStep
	} // end SpeechRecognitionAnalysis
}
