/*
 * Holds the JSON-backed resource tables for letters, books, main words, sub words, review and
 * review-curriculum rows, plus one shared ment row, along with helpers that turn their delimited
 * string fields into lists. Each table's Load clears its store, deserializes a JSON array with
 * Newtonsoft.Json and indexes rows by id; the ment table keeps a plain list instead. Find then
 * returns a row or null. Row classes derive from TableDataBase, whose split helpers break '^'
 * lists, 'n:word' pairs and three-part ':' records and trim each token. CurriculumInfo parses
 * 'id:uiType:view1+view2' strings into a category and a display label.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Contract shared by every table: Load replaces any held rows with those parsed from the JSON
    /// text and reports whether that worked, and Unload drops them.
    /// </summary>
    public abstract class TableBase
    {
        public abstract bool Load(string data);
        public abstract void Unload();
    }

    /// <summary>
    /// Keys book rows by their id field so that Find can look them up.
    /// </summary>
    public class BookResDataTable : TableBase
    {
        public override bool Load(string data)
        {
            // Clearing first makes a reload replace the table instead of merging with the earlier
            // rows. It also means a failed load leaves the table empty.
            Unload();

            List<BookResData> list = JsonConvert.DeserializeObject<List<BookResData>>(data);
            // A null result, for example from JSON text that is just null, is logged and reported
            // as false, and by then the table is already empty.
            if (null == list)
            {
                App.Inst.logMgr.Error("failed to deserialize book res data");
                return false;
            }

            foreach (BookResData item in list)
            {
                // Dictionary.Add needs each id to be non-null and unique. A repeated id throws
                // ArgumentException and stops the loop, and the rows before it stay stored.
                _data.Add(item.id, item);
            }

            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public BookResData Find(string id)
        {
            BookResData bookRes;
            // TryGetValue turns a missing id into a null result instead of an exception, but a
            // null id itself still throws ArgumentNullException.
            if (false == _data.TryGetValue(id, out bookRes))
            {
                return null;
            }

            return bookRes;
        }

        protected Dictionary<string, BookResData> _data = new Dictionary<string, BookResData>();
    }

    /// <summary>
    /// Uses the same clear, deserialize and key-by-id pattern as the book table, over LetterResData
    /// rows.
    /// </summary>
    public class LetterResDataTable : TableBase
    {
        public override bool Load(string data)
        {
            Unload();

            List<LetterResData> list = JsonConvert.DeserializeObject<List<LetterResData>>(data);
            if (null == list)
            {
                App.Inst.logMgr.Error("failed to deserialize letter res data");
                return false;
            }

            foreach (LetterResData item in list)
            {
                // The same rule applies here: a duplicate or null id throws while loading.
                _data.Add(item.id, item);
            }

            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public LetterResData Find(string id)
        {
            LetterResData LetterData;
            if (false == _data.TryGetValue(id, out LetterData))
            {
                return null;
            }

            return LetterData;
        }

        protected Dictionary<string, LetterResData> _data = new Dictionary<string, LetterResData>();
    }

    /// <summary>
    /// Base for row classes that supplies the string-splitting helpers. It holds no state, so every
    /// call reparses the raw field.
    /// </summary>
    public abstract class TableDataBase
    {
        /// <summary>
        /// 디렉터들 멘트 탐색
        /// </summary>
        public List<string> GetAudioNameListOfMent(string s_mentName)
        {
            // Delegates straight to SplitList, so the same null and trimming rules apply.
            return SplitList(s_mentName);
        }

        public List<string> SplitList(string source)
        {
            // Null or empty input gives null rather than an empty list, so callers must check for
            // null.
            if (string.IsNullOrEmpty(source))
                return null;

            // RemoveEmptyEntries drops pieces between adjacent separators or at the ends. For
            // example, ' a ^ b ^^' yields ' a ' and ' b ', which trimming turns into a and b.
            string[] tokens = source.Split('^', System.StringSplitOptions.RemoveEmptyEntries);
            // This is reached when the source holds only separators, such as '^^', which also
            // yields null.
            if (null == tokens || 0 == tokens.Length)
                return null;

            List<string> list = new List<string>(tokens);
            // Trimming happens after the split, so a whitespace-only piece survives as an empty
            // string: 'a^ ^b' gives a, an empty string, and b.
            for (int i = 0; i < list.Count; ++i)
                list[i] = list[i].Trim();

            return list;
        }

        public string GetAudioTrimName(string s_audioName)
        {            
            // Throws NullReferenceException on a null name; only the list splitters check for
            // null.
            return s_audioName.Trim();
        }

        public List<string> SplitEightCutWord(string source)
        {
            if (string.IsNullOrEmpty(source))
                return null;

            // Empty pieces are dropped before counting, so '1::BAT' still gives two parts.
            string[] tokens = source.Split(':', System.StringSplitOptions.RemoveEmptyEntries);
            // Accepts exactly one ':' pair, so '1:BAT' gives 1 and BAT, while 'BAT' or '1:B:A'
            // give null.
            if (null == tokens || 2 != tokens.Length)
                return null;
            
            List<string> list = new List<string>(tokens);
            for (int i = 0; i < list.Count; ++i)
                list[i] = list[i].Trim();            

            return list;
        }

        public static List<string> SplitSpawnIntervalInfoList(string source)
        {
            if (string.IsNullOrEmpty(source))
                return null;

            string[] tokens = source.Split(':', System.StringSplitOptions.RemoveEmptyEntries);
            // This splitter is static, and it needs exactly three ':' parts after empty ones are
            // dropped, e.g. '30:2.5:1'.
            if (null == tokens || 3 != tokens.Length)
                return null;

            List<string> list = new List<string>(tokens);
            for (int i = 0; i < list.Count; ++i)
                list[i] = list[i].Trim();            

            return list;
        }
    }

    /// <summary>
    /// One letter row. Scalar getters trim the stored value, and list getters split on '^' on each
    /// call.
    /// </summary>
    public class LetterResData : TableDataBase
    {
        public string id;
        public string spell;                
        public string spell_grp_list;
        public string spell_audio_list;                

        public string GetId()
        {
            // Trim throws on a null field, so id and spell must be present in the JSON for these
            // getters.
            return id.Trim();
        }
        
        public string GetSpell()
        {
            return spell.Trim();
        }       

        public List<string> GetSpellGroups()
        {
            // Returns null when the field is null, empty or only separators.
            return SplitList(spell_grp_list);
        }

        public List<string> GetSpellAudioes()
        {
            return SplitList(spell_audio_list);
        }      
    }

    /// <summary>
    /// One main-word row. Scalar fields are trimmed on read and '^' lists are split on read. The
    /// eightcut_* arrays hold one entry per cut and are addressed by indexes 0 to 7.
    /// </summary>
    public class MainWordResData : TableDataBase
    {
        public string id;
        public string spell;
        public string audio;
        public string translation;

        public string ecv_enter_list;
        public string ecv_play_start_list;
        public string ecv_1_star_list;
        public string ecv_2_star_list;
        public string ecv_3_star_list;
                  
        /// <summary>
        /// This field is one '^' string of 'n:word' pairs for all cuts, while eightcut_word_list
        /// holds a separate '^' string for each cut.
        /// </summary>
        public string eightcut_word_unit_list;
        public List<string> eightcut_word_list;
        public List<string> eightcut_audio;
        public List<string> eightcut_translation;
        public List<string> eightcut_effect_list;

        public string example_word_list;
        public string example_pitch_list;
        public string example_translation_list;
        public string example_audio_list;

        public string vwl_snd_a;
        public string vwl_snd_e;
        public string vwl_snd_i;
        public string vwl_snd_o;
        public string vwl_snd_u;
        public string vwl_play_audio;

        public string video_url;

        public string GetId()
        {
            return id.Trim();
        }

        public string GetSpell()
        {
            return spell.Trim();
        }

        public string GetAudio()
        {
            return audio.Trim();
        }

        public string GetTranslation()
        {
            return translation.Trim();
        }

        public List<string> Get_ECV_Enter()
        {
            // Each ecv getter returns null when its field is missing or has no non-empty piece.
            return SplitList(ecv_enter_list);
        }

        public List<string> Get_ECV_PlayStart()
        {
            return SplitList(ecv_play_start_list);
        }

        public List<string> Get_ECV_1_Star()
        {
            return SplitList(ecv_1_star_list);
        }

        public List<string> Get_ECV_2_Star()
        {
            return SplitList(ecv_2_star_list);
        }

        public List<string> Get_ECV_3_Star()
        {
            return SplitList(ecv_3_star_list);
        }         

        public List<EightCutWordInfo> GetEightCutWordUnits()
        {
            // For example, '1:BAT ^ 2:CAT' gives two entries: id 1 with word BAT and id 2 with
            // word CAT.
            var tokens = SplitList(eightcut_word_unit_list);
            if (null == tokens)
                return null;

            // A field whose pairs are all malformed gives an empty list, whereas a missing field
            // gives null.
            List<EightCutWordInfo> list = new List<EightCutWordInfo>();

            foreach (var item in tokens)            
            {
                var token = SplitEightCutWord(item); // [ 1:BAT ] -> 'index' 'info'
                // Malformed pairs are skipped, but a non-numeric first part such as 'x:BAT' passes
                // the count check, and then int.Parse throws FormatException.
                if (null != token && 2 == token.Count)
                {
                    list.Add(new EightCutWordInfo() { id = int.Parse(token[0]), word = token[1] });                    
                }
            }

            return list;
        }

        public List<EightCutWordInfo> GetEightCutWords(int index)
        {
            // Only the range 0 to 7 is checked here. The index must also be below
            // eightcut_word_list.Count, or the list indexer throws.
            if (index < 0 || index >= 8)
                return null;
            
            var tokens = SplitList(eightcut_word_list[index]);
            if (null == tokens)
                return null;

            List<EightCutWordInfo> list = new List<EightCutWordInfo>();

            foreach (var item in tokens)
            {
                var token = SplitEightCutWord(item); // [ 1 : B ] [ 2 : A ] [ 3 : T ] -> 'index' 'info'
                // SplitEightCutWord returns either null or exactly two tokens, so this test
                // accepts the same pairs as the count check in GetEightCutWordUnits.
                if (null != token && 0 != token.Count) // empty를 집어낼수 있다
                {
                    list.Add(new EightCutWordInfo() { id = int.Parse(token[0]), word = token[1] });
                }
            }

            return list;
        }

        public string GetEightCutAudio(int index)
        {
            // An out-of-range index gives an empty string here, not the null the list getters
            // return. A null entry in eightcut_audio throws on Trim.
            if (index < 0 || index >= 8)
                return string.Empty;

            return eightcut_audio[index].Trim();
        }

        public string GetEightCutTranslation(int index)
        {
            if (index < 0 || index >= 8)
                return string.Empty;

            return eightcut_translation[index].Trim();
        }

        public List<string> GetEightCutEffects(int index)
        {
            // Returns that cut's '^' effect list, or null for an out-of-range index or an empty
            // entry.
            if (index < 0 || index >= 8)
                return null;

            return SplitList(eightcut_effect_list[index]);
        }

        public List<string> GetExampleWords()
        {
            // Each example getter splits its own '^' field independently, so entries line up
            // across words, pitches, translations and audio only as the data orders them.
            return SplitList(example_word_list);
        }        

        public List<string> GetExamplePitches()
        {
            return SplitList(example_pitch_list);
        }

        public List<string> GetExampleTranslations()
        {
            return SplitList(example_translation_list);
        }

        public List<string> GetExampleAudioes()
        {
            return SplitList(example_audio_list);
        }

        public string GetVowelSoundA()
        {
            return vwl_snd_a.Trim();
        }

        public string GetVowelSoundE()
        {
            return vwl_snd_e.Trim();
        }

        public string GetVowelSoundI()
        {
            return vwl_snd_i.Trim();
        }

        public string GetVowelSoundO()
        {
            return vwl_snd_o.Trim();
        }

        public string GetVowelSoundU()
        {
            return vwl_snd_u.Trim();
        }

        public string GetVowelPlayAudio()
        {
            // Returned as stored, without the trimming the vowel sound getters apply, so it may be
            // null.
            return vwl_play_audio;
        }

        public string GetVideoUrl()
        {
            // Null or empty gives an empty string, and a whitespace-only URL also ends up empty
            // after Trim.
            if (string.IsNullOrEmpty(video_url))
                return "";

            return video_url.Trim();
        }

        public bool hasVideo()
        {
            // Tests the raw field, so a whitespace-only URL counts as a video even though
            // GetVideoUrl returns an empty string for it.
            return (!string.IsNullOrEmpty(video_url));
        }

        /// <summary>
        /// Pairs the numeric prefix of an 'n:word' token with its word. SubWordResData declares its
        /// own type of the same shape, and the two are not interchangeable.
        /// </summary>
        public class EightCutWordInfo
        {
            public int id;
            public string word;
        };
    }   

    public class MainWordResDataTable : TableBase
    {
        public override bool Load(string data)
        {
            // A reload replaces the previous main-word rows rather than adding to them.
            Unload();

            List<MainWordResData> list = JsonConvert.DeserializeObject<List<MainWordResData>>(data);
            if (null == list)
            {
                App.Inst.logMgr.Error("failed to deserialize main word res data");
                return false;
            }

            foreach (MainWordResData item in list)
            {
                // Ids must be unique and non-null, or Add throws partway through the list.
                _data.Add(item.id, item);
            }

            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public MainWordResData Find(string id)
        {
            MainWordResData mainWordRes;
            if (false == _data.TryGetValue(id, out mainWordRes))
            {
                return null;
            }

            return mainWordRes;
        }

        protected Dictionary<string, MainWordResData> _data = new Dictionary<string, MainWordResData>();
    }

    /// <summary>
    /// A single row of '^'-joined lists with one field per context. No getters are defined, so a
    /// field is split through the inherited GetAudioNameListOfMent or SplitList.
    /// </summary>
    public class MentResData : TableDataBase
    {
        public string mw_spv_enter_list;
        public string mw_spv_play_start_list;
        public string mw_spv_1_star_list;
        public string mw_spv_2_star_list;
        public string mw_spv_3_star_list;

        public string mw_srv_enter_list;
        public string mw_srv_play_start_list;
        public string mw_srv_rec_start_list;
        public string mw_srv_1_star_list;
        public string mw_srv_2_star_list;
        public string mw_srv_3_star_list;

        public string mw_vpv_enter_list;
        public string mw_vpv_play_start_list;
        public string mw_vpv_1_star_list;
        public string mw_vpv_2_star_list;
        public string mw_vpv_3_star_list;

        public string sw_spv_enter_list;
        public string sw_spv_play_start_list;
        public string sw_spv_1_star_list;
        public string sw_spv_2_star_list;
        public string sw_spv_3_star_list;

        public string sw_srv_enter_list;
        public string sw_srv_play_start_list;
        public string sw_srv_rec_start_list;
        public string sw_srv_1_star_list;
        public string sw_srv_2_star_list;
        public string sw_srv_3_star_list;

        public string sw_q1v_enter_list;
        public string sw_q1v_play_start_list;
        public string sw_q1v_1_star_list;
        public string sw_q1v_2_star_list;
        public string sw_q1v_3_star_list;

        public string sw_q2v_enter_list;
        public string sw_q2v_play_start_list;
        public string sw_q2v_1_star_list;
        public string sw_q2v_2_star_list;
        public string sw_q2v_3_star_list;

        public string sw_swv_enter_list;
        public string sw_swv_play_start_list;
        public string sw_swv_1_star_list;
        public string sw_swv_2_star_list;
        public string sw_swv_3_star_list;

        public string bk_spv_enter_list;
        public string bk_spv_play_start_list;
        public string bk_spv_1_star_list;
        public string bk_spv_2_star_list;
        public string bk_spv_3_star_list;

        public string bk_srv_enter_list;
        public string bk_srv_play_start_list;
        public string bk_srv_rec_start_list;
        public string bk_srv_1_star_list;
        public string bk_srv_2_star_list;
        public string bk_srv_3_star_list;

        public string bg_bpv_enter_list;
        public string bg_bpv_play_start_list;
        public string bg_bpv_1_star_list;
        public string bg_bpv_2_star_list;
        public string bg_bpv_3_star_list;

        public string cm_fdb_grade_s;
        public string cm_fdb_grade_a;
        public string cm_fdb_grade_b;
        public string cm_fdb_grade_c;
        public string cm_fdb_grade_f;
    }

    /// <summary>
    /// Keeps rows in load order without a key, and Find reads only the first row.
    /// </summary>
    public class MentResDataTable : TableBase
    {
        public override bool Load(string data)
        {
            Unload();

            List<MentResData> list = JsonConvert.DeserializeObject<List<MentResData>>(data);
            if (null == list)
            {
                App.Inst.logMgr.Error("failed to deserialize ment res data");
                return false;
            }

            // AddRange keeps every row, including any after the first, which Find never reaches.
            _data.AddRange(list);
            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public MentResData Find()
        {
            // An empty table, including one left by a failed load, gives null.
            return (_data.Count != 0) ? _data[0] : null;
        }

        protected List<MentResData> _data = new List<MentResData>();
    }

    /// <summary>
    /// Parsed form of one curriculum string 'id:uiType:view1+view2'. The static helpers do the
    /// parsing, and the instance methods classify the result.
    /// </summary>
    public class CurriculumInfo
    {
        /// <summary>
        /// INVALID is 0, so a default-initialized value of this enum is INVALID.
        /// </summary>
        public enum CTGRTYPE
        {
            INVALID = 0,            
            MAINWORD = 1,
            SUBWORD = 2,
            WORD_CC = 3,
            BOOK = 4,
            BOOK_CC = 5,
            REVIEW_A = 6,
            REVIEW_B = 7,
        };

        public int index;
        public string id;
        public string uiType;
        /// <summary>
        /// May be null when the third part is whitespace-only, since it trims to empty before the
        /// '+' split.
        /// </summary>
        public List<string> viewTypes;

        public CurriculumInfo(int index, string id, string uiType, List<string> viewTypes)
        {
            this.index = index;
            this.id = id;
            this.uiType = uiType;
            this.viewTypes = viewTypes;
        }

        public CTGRTYPE GetCategoryType()
        {
            if (string.IsNullOrEmpty(id))
                return CTGRTYPE.INVALID;

            // Upper-casing makes the prefixes case-insensitive, and Contains matches anywhere in
            // the id. The first test that hits wins, so an id holding both MW_ and SW_ is
            // MAINWORD.
            if (id.ToUpper().Contains("MW_"))
                return CTGRTYPE.MAINWORD;
            if (id.ToUpper().Contains("SW_"))
                return CTGRTYPE.SUBWORD;
            if (id.ToUpper().Contains("WCC_"))
                return CTGRTYPE.WORD_CC;
            if (id.ToUpper().Contains("BK_"))
                return CTGRTYPE.BOOK;
            if (id.ToUpper().Contains("BCC_"))
                return CTGRTYPE.BOOK_CC;
            if (id.ToUpper().Contains("RV_"))
            {
                // Review ids read viewTypes[0] directly, so viewTypes must be non-null and
                // non-empty. A review id with any other first view type falls through to INVALID.
                if(viewTypes[0].ToUpper().Equals("RV_APV"))
                    return CTGRTYPE.REVIEW_A;
                else if (viewTypes[0].ToUpper().Equals("RV_BPV"))
                    return CTGRTYPE.REVIEW_B;
            }

            return CTGRTYPE.INVALID;
        }

        public string GetDisplayLabel()
        {
            string Label = "";

            // Matches in this method are exact and case-sensitive, unlike in GetCategoryType. An
            // unknown uiType or view type leaves the label empty.
            if (!string.IsNullOrEmpty(uiType))
            {
                //워드
                if (uiType.Equals("CC_UI_W_1"))
                {
                    if (viewTypes != null && viewTypes.Count > 0)
                    {
                        // Only the first view type picks the label. For example, viewTypes
                        // MW_SPV+MW_SRV shows Remind.
                        switch (viewTypes[0])
                        {
                            //메인워드
                            case "MW_ECV":
                                Label = "Basic"; //사운드
                                break;
                            case "MW_SPV":
                                Label = "Remind"; //들어보기
                                break;
                            case "MW_SRV":
                                Label = "Repeat"; //말해보기
                                break;
                            //서브워드
                            case "SW_ECV":
                                Label = "Sound"; //사운드
                                break;
                            case "SW_SPV":
                                Label = "Listen"; //들어보기
                                break;
                            case "SW_SRV":
                                Label = "Speak"; //말해보기
                                break;
                            //홈
                            case "MW_VPV":
                                Label = "Match"; //맞춰보기                                                                                                                     
                                break;
                            //퀴즈
                            case "SW_Q1V":
                                Label = "Quiz";
                                break;
                            case "SW_Q2V":
                                Label = "Quiz";
                                break;
                            //북워드
                            case "BK_SPV":
                                Label = "Listen"; //들어보기
                                break;
                            case "BK_SRV":
                                Label = "Speak"; //말해보기
                                break;
                        }
                    }
                }
                
                else if (uiType.Equals("CC_UI_W_2")){
                    // Word uiTypes other than CC_UI_W_1 ignore viewTypes entirely.
                    Label = "Vowel Play";
                }
                else if (uiType.Equals("CC_UI_W_3")){
                    Label = "Word All";
                }

                //북
                if (uiType.Equals("CC_UI_B_1"))
                {                    
                    // The book chain starts a separate if rather than an else-if, but a uiType can
                    // equal only one literal, so at most one branch sets the label.
                    if (viewTypes != null && viewTypes.Count > 0)
                    {
                        switch (viewTypes[0])
                        {                                                          
                            //퀴즈
                            case "SW_Q2V":
                                Label = "Quiz";
                                break;
                            //북워드
                            case "BK_SPV":
                                Label = "Listen"; //들어보기
                                break;
                            case "BK_SRV":
                                Label = "Speak"; //말해보기
                                break;
                        }
                    }
                }
                else if (uiType.Equals("CC_UI_B_2"))
                {
                    Label = "Book Play";
                }

                //리뷰
                else if (uiType.Equals("CC_UI_R_1"))
                {                 
                    // The null-conditional index turns a null viewTypes into a null switch value,
                    // which matches no case and leaves the label empty.
                    switch (viewTypes?[0])
                    {
                        case "RV_APV":
                            Label = "Review A";
                            break;
                        case "RV_BPV":
                            Label = "Review B";
                            break;                       
                    }
                }
            }

            return Label;
        }

        public static CurriculumInfo GetCurriculumInfo(int index, List<string> curriculumStrLst)
        {
            // For example, the entry 'MW_01 : CC_UI_W_1 : MW_ECV + MW_SPV' gives id MW_01, uiType
            // CC_UI_W_1, and viewTypes MW_ECV and MW_SPV.
            var tokens = GetValidCurriculumSplit(index, curriculumStrLst);
            if (null != tokens)
            {                
                return new CurriculumInfo(index, tokens[0], tokens[1], SplitCurriculumViewTypeList(tokens[2]));
            }

            // Returns null for a null list, an out-of-range index, or an entry that does not split
            // into exactly three parts.
            return null;
        }

        public static List<string> GetValidCurriculumSplit(int index, List<string> curriculumStrLst)
        {
            if (null == curriculumStrLst || index < 0 || index >= curriculumStrLst.Count)
                return null;

            var tokens = SplitCurriculumInfoList(curriculumStrLst[index]);
            // SplitCurriculumInfoList already returns null unless there are three parts, so this
            // count test repeats that rule.
            if (null == tokens || 3 != tokens.Count)
                return null;

            return tokens;
        }

        public static List<string> SplitCurriculumInfoList(string source)
        {
            if (string.IsNullOrEmpty(source))
                return null;

            // Empty parts are dropped before counting, so 'a::b:c' still gives three parts, while
            // 'a:b' gives null.
            string[] tokens = source.Split(':', System.StringSplitOptions.RemoveEmptyEntries);
            if (null == tokens || 3 != tokens.Length)
                return null;

            List<string> list = new List<string>(tokens);
            for (int i = 0; i < list.Count; ++i)
                list[i] = list[i].Trim();

            return list;
        }

        public static List<string> SplitCurriculumViewTypeList(string source)
        {
            if (string.IsNullOrEmpty(source))
                return null;

            // '+' joins view types, so 'A + B' gives A and B. Called directly with whitespace-only
            // input, it returns one empty-string entry rather than null.
            string[] tokens = source.Split('+', System.StringSplitOptions.RemoveEmptyEntries);
            if (null == tokens || 0 == tokens.Length)
                return null;

            List<string> list = new List<string>(tokens);
            for (int i = 0; i < list.Count; ++i)
                list[i] = list[i].Trim();

            return list;
        }

        public static string GetCurriculumType(int index, List<string> curriculumStrLst)
        {
            var tokens = GetValidCurriculumSplit(index, curriculumStrLst);
            if (null != tokens)
            {
                // Returns the trimmed third part unsplit, so 'MW_ECV + MW_SPV' stays one string.
                // Invalid input gives an empty string.
                return tokens[2];
            }

            return "";
        }
    }

    public class ReviewCCResData : TableDataBase
    {
        public string id;
        /// <summary>
        /// Kept as the raw JSON string array, one curriculum entry per element.
        /// </summary>
        public List<string> curriculum;

        public string GetId()
        {
            return id.Trim();
        }

        public int GetCurriculumInfoCount()
        {
            // A missing curriculum array counts as zero entries.
            return curriculum == null ? 0 : curriculum.Count;
        }
    }

    public class ReviewCCResDataTable : TableBase
    {
        public override bool Load(string data)
        {
            Unload();

            List<ReviewCCResData> list = JsonConvert.DeserializeObject<List<ReviewCCResData>>(data);
            if (null == list)
            {
                App.Inst.logMgr.Error("failed to deserialize review cc res data");
                return false;
            }

            foreach (ReviewCCResData item in list)
            {
                // As in the other keyed tables, a duplicate or null id throws during loading.
                _data.Add(item.id, item);
            }

            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public ReviewCCResData Find(string id)
        {
            ReviewCCResData reviewCCRes;
            if (false == _data.TryGetValue(id, out reviewCCRes))
            {
                return null;
            }

            return reviewCCRes;
        }

        protected Dictionary<string, ReviewCCResData> _data = new Dictionary<string, ReviewCCResData>();
    }

    /// <summary>
    /// Stores numeric settings as strings and parses them on each read, falling back to a fixed
    /// default when a value does not parse.
    /// </summary>
    public class ReviewResData : TableDataBase
    {        
        /// <summary>
        /// Holds the three floats from one 'until:spawn:tictoc' entry plus that entry's position in
        /// the list.
        /// </summary>
        public class SpawnIntervalInfo
        {
            public int index;
            public float untilTime;
            public float spawnIntervalTime;
            public float tictocIntervalTime;
        };

        public string id;        
        public string unit_id;        
        public string play_time;        
        /// <summary>
        /// Each element is a ':' triple parsed by GetSpawnIntervalInfo.
        /// </summary>
        public List<string> spawn_interval_time;
        public string my_hp;
        public string my_damage;
        public string enemy_hp;
        public string enemy_damage;
        public string attackable_pronunciation_percent;
        public string bonus_star_count;
        public string for_a_moving_speed;

        public string GetId()
        {
            return id.Trim();            
        }

        public string GetUnitId()
        {
            return unit_id.Trim();            
        }

        public int GetPlayTime()
        {
            int time;
            // int.TryParse here uses the current culture and integer style, so text that fails,
            // such as '90.5', gives 0. A null play_time throws on Trim first.
            if (int.TryParse(play_time.Trim(), out time))
            {
                return time;
            }

            return 0;
        }

        public int GetSpawnIntervalInfoCount()
        {
            return spawn_interval_time == null ? 0 : spawn_interval_time.Count;
        }

        /// <summary>
        /// spawn_interval_time must be non-null here; only GetSpawnIntervalInfoCount guards against
        /// null. Any bad part returns null rather than a partial result. Numbers are parsed
        /// in the invariant culture.
        /// </summary>
        public SpawnIntervalInfo GetSpawnIntervalInfo(int index)
        {
            if (index < 0 || index >= spawn_interval_time.Count)
            {
                return null;
            }
            
            // For example, the entry ' 30 : 2.5 : 1 ' gives untilTime 30, spawnIntervalTime 2.5
            // and tictocIntervalTime 1, with index set to the argument.
            List<string> list = SplitSpawnIntervalInfoList(spawn_interval_time[index]);
            if (null == list || 3 != list.Count)
            {
                return null;
            }

            float untilTime;
            // With the invariant culture, '2.5' parses the same under every device locale, while
            // '2,5' fails and makes the whole call return null.
            if (false == float.TryParse(list[0], NumberStyles.Float, CultureInfo.InvariantCulture, out untilTime))
            {
                return null;
            }

            float spawnIntervalTime;
            if (false == float.TryParse(list[1], NumberStyles.Float, CultureInfo.InvariantCulture, out spawnIntervalTime))
            {
                return null;
            }

            float tictocIntervalTime;
            if (false == float.TryParse(list[2], NumberStyles.Float, CultureInfo.InvariantCulture, out tictocIntervalTime))
            {
                return null;
            }

            return new SpawnIntervalInfo()
            {
                index = index,
                untilTime = untilTime,
                spawnIntervalTime = spawnIntervalTime,
                tictocIntervalTime = tictocIntervalTime
            };
        }

        public int GetMyHp()
        {
            int hp;
            // Non-numeric text falls back to 0, but the field must be non-null for Trim.
            if (int.TryParse(my_hp.Trim(), out hp))
            {
                return hp;
            }

            return 0;
        }

        public int GetMyDamage()
        {
            int damage;
            if (int.TryParse(my_damage.Trim(), out damage))
            {
                return damage;
            }

            return 0;
        }

        public int GetEnemyHp()
        {
            int hp;
            if (int.TryParse(enemy_hp.Trim(), out hp))
            {
                return hp;
            }

            return 0;
        }

        public int GetEnemyDamage()
        {
            int damage;
            if (int.TryParse(enemy_damage.Trim(), out damage))
            {
                return damage;
            }

            return 0;
        }

        public int GetAttackablePronunciationPercent()
        {
            int attackablePronunciationPercent;
            if (int.TryParse(attackable_pronunciation_percent.Trim(), out attackablePronunciationPercent))
            {
                return attackablePronunciationPercent;
            }

            // Unlike the HP and damage getters, an unparsable percent defaults to 100 rather than
            // 0.
            return 100;
        }

        public int GetBonusStarCount()
        {
            int v;
            if (int.TryParse(bonus_star_count.Trim(), out v))
            {
                return v;
            }

            // The fallback here is also 100, the same default as the percent getter.
            return 100;
        }

        public float Get_For_A_MovingSpeed()
        {
            float moveSpeed;
            // Parsed with the invariant culture like the spawn entries, and defaults to 0 on
            // failure.
            if (float.TryParse(for_a_moving_speed.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out moveSpeed))
            {
                return moveSpeed;
            }

            return 0;
        }
    }

    public class ReviewResDataTable : TableBase
    {
        public override bool Load(string data)
        {
            Unload();

            List<ReviewResData> list = JsonConvert.DeserializeObject<List<ReviewResData>>(data);
            if (null == list)
            {
                App.Inst.logMgr.Error("failed to deserialize review res data");
                return false;
            }

            foreach (ReviewResData item in list)
            {
                // Ids must be unique and non-null, or Add throws after the earlier rows were
                // stored.
                _data.Add(item.id, item);
            }

            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public ReviewResData Find(string id)
        {
            ReviewResData reviewRes;
            if (false == _data.TryGetValue(id, out reviewRes))
            {
                return null;
            }

            return reviewRes;
        }

        protected Dictionary<string, ReviewResData> _data = new Dictionary<string, ReviewResData>();
    }

    /// <summary>
    /// Sub-word row with the same eight-cut and example helpers as MainWordResData, plus quiz
    /// fields. Here example audio is a single trimmed string rather than a list.
    /// </summary>
    public class SubWordResData : TableDataBase
    {
        /// <summary>
        /// Distinct from MainWordResData.EightCutWordInfo even though the fields match.
        /// </summary>
        public class EightCutWordInfo
        {
            public int id;
            public string word;
        };

        public string id;
        public string spell;
        public string audio;
        public string translation;        

        public string image;
        public string sub_word_all_image;
        public string ecv_enter_list;
        public string ecv_play_start_list;
        public string ecv_1_star_list;
        public string ecv_2_star_list;
        public string ecv_3_star_list;

        public string eightcut_word_unit_list;
        public List<string> eightcut_word_list;
        public List<string> eightcut_audio;
        public List<string> eightcut_translation;
        public List<string> eightcut_effect_list;

        public string example_word_list;
        public string example_pitch_list;
        public string example_translation_list;
        public string example_audio;

        public string quiz_word;
        public string quiz_audio;
        public string quiz_1_image;
        public string quiz_1_correct_word;
        public string quiz_1_correct_audio;
        public string quiz_1_wrong_word_list;
        public string quiz_1_wrong_audio_list;
        public string quiz_2_image;
        public string quiz_2_correct_word_list;
        public string quiz_2_correct_audio_list;
        public string quiz_2_wrong_word_list;
        public string quiz_2_wrong_audio_list;

        public string GetId()
        {
            return id.Trim();
        }

        public string GetSpell()
        {
            return spell.Trim();
        }

        public string GetAudio()
        {
            return audio.Trim();
        }

        public string GetTranslation()
        {
            return translation.Trim();
        }                

        public string GetImage()
        {
            return image.Trim();
        }

        public string GetSubWordAllImage()
        {
            return sub_word_all_image.Trim();
        }                

        public List<EightCutWordInfo> GetEightCutWordUnits()
        {
            var tokens = SplitList(eightcut_word_unit_list);
            if (null == tokens)
                return null;

            List<EightCutWordInfo> list = new List<EightCutWordInfo>();

            foreach (var item in tokens)            
            {
                var token = SplitEightCutWord(item);
                // A non-numeric first part passes this count check and makes int.Parse throw.
                if (null != token && 2 == token.Count)
                {
                    list.Add(new EightCutWordInfo() { id = int.Parse(token[0]), word = token[1] });                    
                }
            }

            return list;
        }

        public List<EightCutWordInfo> GetEightCutWords(int index)
        {
            // As in the main-word row, only 0 to 7 is checked, and eightcut_word_list must also
            // have an entry at that index.
            if (index < 0 || index >= 8)
                return null;
            
            var tokens = SplitList(eightcut_word_list[index]);
            if (null == tokens)
                return null;

            List<EightCutWordInfo> list = new List<EightCutWordInfo>();

            foreach (var item in tokens)
            {
                var token = SplitEightCutWord(item);
                if (null != token && 0 != token.Count)
                {
                    list.Add(new EightCutWordInfo() { id = int.Parse(token[0]), word = token[1] });
                }
            }

            return list;
        }

        public string GetEightCutAudio(int index)
        {
            // An out-of-range index gives an empty string, and a null entry throws on Trim.
            if(index < 0 || index >= 8)
                return string.Empty;

            return eightcut_audio[index].Trim();
        }

        public string GetEightCutTranslation(int index)
        {
            if(index<0 || index >= 8)
                return string.Empty;
            
            return eightcut_translation[index].Trim();
        }

        public List<string> GetEightCutEffects(int index)
        {
            if (index < 0 || index >= 8)
                return null;

            // Returns null for an out-of-range index or for an entry with no non-empty piece.
            return SplitList(eightcut_effect_list[index]);
        }

        public List<string> GetExampleWords()
        {
            return SplitList(example_word_list);
        }

        public List<string> GetExamplePitches()
        {
            return SplitList(example_pitch_list);
        }

        public List<string> GetExampleTranslations()
        {
            return SplitList(example_translation_list);
        }

        public string GetExampleAudio()
        {
            // Throws on Trim when example_audio is missing from the JSON.
            return example_audio.Trim();
        }

        public string GetQuizWord()
        {
            return quiz_word.Trim();
        }

        public string GetQuizAudio()
        {
            return quiz_audio.Trim();
        }

        public string GetQuiz1Image()
        {
            return quiz_1_image.Trim();
        }

        public string GetQuiz1CorrectWord()
        {
            return quiz_1_correct_word.Trim();
        }

        public string GetQuiz1CorrectAudio()
        {
            return quiz_1_correct_audio.Trim();
        }

        public List<string> GetQuiz1WrongWords()
        {
            // Wrong words and wrong audio are split separately, so their positions match only as
            // the data orders them.
            return SplitList(quiz_1_wrong_word_list);
        }
        
        public List<string> GetQuiz1WrongAudioes()
        {
            return SplitList(quiz_1_wrong_audio_list);
        }
        
        public string GetQuiz2Image()
        {
            return quiz_2_image.Trim();
        }

        public string GetQuiz2CorrectWord(int index)
        {
            // Re-splits the whole field on every call. A missing field or an index past the end
            // gives an empty string instead of throwing; for example, 'cat ^ hat' with index 1
            // gives hat.
            var quiz2CorrectWords = GetQuiz2CorrectWords();
            if (null == quiz2CorrectWords || index < 0 || index >= quiz2CorrectWords.Count)
                return string.Empty;
            return quiz2CorrectWords[index];
        }

        public List<string> GetQuiz2CorrectWords()
        {
            return SplitList(quiz_2_correct_word_list);
        }

        public string GetQuiz2CorrectAudio(int index)
        {
            // Follows the same rules as GetQuiz2CorrectWord, applied to the audio list.
            var quiz2CorrectAudioes = GetQuiz2CorrectAudioes();
            if (null == quiz2CorrectAudioes || index < 0 || index >= quiz2CorrectAudioes.Count)
                return string.Empty;
            return quiz2CorrectAudioes[index];
        }

        public List<string> GetQuiz2CorrectAudioes()
        {
            return SplitList(quiz_2_correct_audio_list);
        }

        public List<string> GetQuiz2WrongWords()
        {
            return SplitList(quiz_2_wrong_word_list);
        }

        public List<string> GetQuiz2WrongAudioes()
        {
            return SplitList(quiz_2_wrong_audio_list);
        }
    }

    public class SubWordResDataTable : TableBase
    {
        public override bool Load(string data)
        {
            // A reload replaces the previous sub-word rows.
            Unload();

            List<SubWordResData> list = JsonConvert.DeserializeObject<List<SubWordResData>>(data);
            if (null == list)
            {
                App.Inst.logMgr.Error("failed to deserialize sub word res data");
                return false;
            }

            foreach (SubWordResData item in list)
            {
                // Ids must be unique and non-null, or Add throws partway through loading.
                _data.Add(item.id, item);
            }

            return true;
        }

        public override void Unload()
        {
            _data.Clear();
        }

        public SubWordResData Find(string id)
        {
            SubWordResData subWordRes;
            if (false == _data.TryGetValue(id, out subWordRes))
            {
                return null;
            }

            return subWordRes;
        }

        protected Dictionary<string, SubWordResData> _data = new Dictionary<string, SubWordResData>();
    }   
}
