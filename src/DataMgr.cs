using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;
using UnityEngine.Assertions;
using UnityEngine.Events;
using Newtonsoft.Json;

namespace Phonics
{
    public class DataMgr : MonoBehaviour
    {
        #region " NOTICE "
        public List<NoticeInfo> noticeInfos { get; set; } = new List<NoticeInfo>();

		public void CreateNoticeInfo()
		{
			// 안내 메시지/팝업은 오프라인 상황에서는 받아오지 않으므로 DataMgr.Create()에 초기화 구문이 필요하지 않습니다.
		}
        public void DeleteNoticeInfo()
        {
            noticeInfos.Clear();
        }

        #endregion " NOTICE "

        #region " CONFIG "

        [Serializable]
        public class Config
        {
            private const string SERVICE_NETSTT_REAL_ONLINE = "REAL_ONLINE";        // 실제 서비스의 온라인 환경(Release시에 반드시 사용합니다)
            private const string SERVICE_NETSTT_DUMMY_ONLINE = "DUMMY_ONLINE";
            private const string SERVICE_NETSTT_REAL_OFFLINE = "REAL_OFFLINE";       // 실제 서비스의 오프라인 환경(일부 기능이 제한적으로 동작합니다)
            private const string SERVICE_NETSTT_ONLY_LOCAL_DUMMY = "ONLY_LOCAL_DUMMY";

            public const string FRANCHISE_CODE_EVVAVO = "hb";
            public const string FRANCHISE_CODE_LUCID = "lucid";
            public const string FRANCHISE_CODE_FENSANIA = "fensania";		
            public const string FRANCHISE_CODE_LORRIFEN = "lorrifen";		
            public const string FRANCHISE_CODE_LPORTTEST = "lorrifen_test";
            public const string FRANCHISE_CODE_DEV_IXDATRA = "ixdatra";		// 개발용 포맷 지사코드
            public const string FRANCHISE_CODE_DEV_COMMON = "dev";			// 개발용 포맷 지사코드

			public const string COMPILEMODE_64 = "64";
			public const string COMPILEMODE_32 = "32";

			// 현재 서비스 상태
			public static string SERVICE_NETWORK_STATE = SERVICE_NETSTT_REAL_ONLINE;	 // 실제 서비스로 연결할 것인지, 더미 서비스를 테스트로 접속할 것인지를 설정합니다.
            public const bool IS_REAL_SERVICE = true;                               // 실제 서비스로 연결할 것인지, 더미 서비스를 테스트로 접속할 것인지를 설정합니다.(FALSE이면 더미로 접속합니다)
            public const bool IS_ONLINE = true;                                     // 서비스가 온라인 환경인지, 오프라인 환경인지를 설정합니다.
            public const bool IS_ONLY_USE_LOCALDUMMY = false;                       // 로컬 더미 파일을 사용여부를 원천봉쇄합니다.
            
            public const string FRANCHISE_CODE = FRANCHISE_CODE_EVVAVO;
            public const string COMPILE_BIT_MODE = COMPILEMODE_32;

            // 컨텐츠 버전
            public string cntt_version194 = "1.9.4";

            public string GetContentVersion()
            {
                return this.cntt_version194;
            }

            public static bool IsOnline
            {
                get{ return SERVICE_NETWORK_STATE.Equals(SERVICE_NETSTT_REAL_ONLINE) || SERVICE_NETWORK_STATE.Equals(SERVICE_NETSTT_DUMMY_ONLINE); }
            }
			public static bool IsRealService
			{ 
				get { return SERVICE_NETWORK_STATE.Equals(SERVICE_NETSTT_REAL_ONLINE) || SERVICE_NETWORK_STATE.Equals(SERVICE_NETSTT_REAL_OFFLINE); }
			}
            public static bool IsOnlyLocalDummy
            {
				get { return SERVICE_NETWORK_STATE.Equals(SERVICE_NETSTT_ONLY_LOCAL_DUMMY); }
			}
        }

        public Config config = new Config();
        #endregion " CONFIG "


        #region " MASTERCONFIG "

        public class MasterConfig
        {
            public string config_seed = "";
            public string is_registerrlog = "";
            public string last_version_pc = "";
            public string last_version_pc_dsc = "";
            public string last_version_android = "";
            public string last_version_android_dsc = "";
            public string last_version_ios = "";
            public string last_version_ios_dsc = "";
            public string masterconfig_retry_url = "";
            public string api_noneref_speech_path = "";
            public string api_simple_speech_path = "";
            public string api_speech_save_path = "";
            public string realserver_ip = "";
            public string dummyserver_ip = "";
            public string api_service_path = "";
            public string reallog_path = "";
            public string dummylog_path = "";
            public string fetch_pc_real_32 = "";
            public string fetch_pc_real_64 = "";
            public string fetch_pc_test = "";
            public string fetch_android = "";
            public string fetch_ios = "";
        }

        public MasterConfig masterConfig = new MasterConfig();

        #endregion " MASTERCONFIG "

        #region " SCENE_PARAMETERS "

        abstract public class SceneParameter
        {
            public AssetBundle imageAB { get; protected set; }
            public AssetBundle voiceAB { get; protected set; }
            public Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
            public AudioClip FindAudioClip(string audioName)
            {
                AudioClip clip;
                if (audioClips.TryGetValue(audioName, out clip))
                {
                    return clip;
                }
                return null;
            }

            abstract public IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, Action<bool> onFinished);
            abstract public void Unload();

            public static string TrimSymbols(string s_word) {
                return s_word.Trim('.').Trim('?').Trim('!');
            }
        }

        public class MainWord_EightCutViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public MainWordResData mainWordRes;

            public MainWord_EightCutViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                MainWordResData mainWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.mainWordRes = mainWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();
                    
                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = mainWordRes.GetAudioNameListOfMent(mainWordRes.ecv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = mainWordRes.GetAudioNameListOfMent(mainWordRes.ecv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = mainWordRes.GetAudioNameListOfMent(mainWordRes.ecv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = mainWordRes.GetAudioNameListOfMent(mainWordRes.ecv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = mainWordRes.GetAudioNameListOfMent(mainWordRes.ecv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }

                        for (int t_cnt = 0; t_cnt < 8; t_cnt++)
                        {
                            string audioNm = mainWordRes.GetEightCutAudio(t_cnt);
                            audioNms.Add(audioNm);
                        }
                    }

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach(var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }

        public class MainWord_StaffPlayViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public MainWordResData mainWordRes;
            
            public MainWord_StaffPlayViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                MainWordResData mainWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.mainWordRes = mainWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                if (voiceAB != null)
                {
                    // 멘트 명 추가
                    List<string> lst;
                    List<string> audioNms = new List<string>();

                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_spv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_spv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_spv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_spv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_spv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_spv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }
                    }

                    // 개념음 추가
                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }

                    // 예시 단어 오디오 명 추가
                    if (mainWordRes.GetExampleAudioes() != null)
                    {
                        foreach (var t_itor in mainWordRes.GetExampleAudioes())
                        {
                            if (!string.IsNullOrEmpty(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor);
                                yield return t_audioReq;
                                var t_audioClip = t_audioReq.asset as AudioClip;
                                if (t_audioClip != null)
                                {
                                    if (!audioClips.ContainsKey(t_itor))
                                    {
                                        audioClips.Add(t_itor, (t_audioReq.asset as AudioClip));
                                    }
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }

        public class MainWord_StaffRecordViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public MainWordResData mainWordRes;

            public List<AudioClip> voiceClips = new List<AudioClip>();

            public MainWord_StaffRecordViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                MainWordResData mainWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.mainWordRes = mainWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();

                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_srv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_srv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_srv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_srv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_srv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_srv_rec_start_list); if (lst != null) { audioNms.AddRange(lst); }

                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_s); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_a); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_b); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_c); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_f); if (lst != null) { audioNms.AddRange(lst); }
                    }

                    // 개념음 추가
                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }

                    // 예시 단어 오디오 명 추가
                    if (mainWordRes.GetExampleAudioes() != null)
                    {
                        foreach (var t_itor in mainWordRes.GetExampleAudioes())
                        {
                            if (!string.IsNullOrEmpty(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor);
                                yield return t_audioReq;
                                var t_audioClip = t_audioReq.asset as AudioClip;
                                if (t_audioClip != null)
                                {
                                    if (!audioClips.ContainsKey(t_itor))
                                    {
                                        audioClips.Add(t_itor, (t_audioReq.asset as AudioClip));
                                    }

                                    if (!voiceClips.Contains(t_audioClip))
                                    {
                                        voiceClips.Add(t_audioClip);
                                    }
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                voiceClips.Clear();
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }

            public List<AudioClip> GetVoiceClips()
            {
                return voiceClips;
            }
        }

        public class MainWord_VowelPlayViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public MainWordResData mainWordRes;
            
            public MainWord_VowelPlayViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                MainWordResData mainWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.mainWordRes = mainWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();

                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_vpv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_vpv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_vpv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_vpv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.mw_vpv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }
                    }
                    
                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }

                    var t_voiceNm = mainWordRes.GetVowelSoundA();

                    if (t_voiceNm != null && !string.IsNullOrEmpty(t_voiceNm) && !audioClips.ContainsKey(t_voiceNm))
                    {
                        var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_voiceNm);
                        yield return t_audioReq;
                        if (t_audioReq.asset != null)
                        {
                            audioClips.Add("a", (t_audioReq.asset as AudioClip));
                        }
                    }
                    
                    t_voiceNm = mainWordRes.GetVowelSoundE();

                    if (t_voiceNm != null && !string.IsNullOrEmpty(t_voiceNm) && !audioClips.ContainsKey(t_voiceNm))
                    {
                        var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_voiceNm);
                        yield return t_audioReq;
                        if (t_audioReq.asset != null)
                        {
                            audioClips.Add("e", (t_audioReq.asset as AudioClip));
                        }
                    }
                    
                    t_voiceNm = mainWordRes.GetVowelSoundI();

                    if (t_voiceNm != null && !string.IsNullOrEmpty(t_voiceNm) && !audioClips.ContainsKey(t_voiceNm))
                    {
                        var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_voiceNm);
                        yield return t_audioReq;
                        if (t_audioReq.asset != null)
                        {
                            audioClips.Add("i", (t_audioReq.asset as AudioClip));
                        }
                    }
                    
                    t_voiceNm = mainWordRes.GetVowelSoundO();

                    if (t_voiceNm != null && !string.IsNullOrEmpty(t_voiceNm) && !audioClips.ContainsKey(t_voiceNm))
                    {
                        var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_voiceNm);
                        yield return t_audioReq;
                        if (t_audioReq.asset != null)
                        {
                            audioClips.Add("o", (t_audioReq.asset as AudioClip));
                        }
                    }
                    
                    t_voiceNm = mainWordRes.GetVowelSoundU();

                    if (t_voiceNm != null && !string.IsNullOrEmpty(t_voiceNm) && !audioClips.ContainsKey(t_voiceNm))
                    {
                        var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_voiceNm);
                        yield return t_audioReq;
                        if (t_audioReq.asset != null)
                        {
                            audioClips.Add("u", (t_audioReq.asset as AudioClip));
                        }
                    }

                    t_voiceNm = mainWordRes.GetVowelPlayAudio();

                    if (t_voiceNm != null && !string.IsNullOrEmpty(t_voiceNm) && !audioClips.ContainsKey(t_voiceNm))
                    {
                        var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_voiceNm);
                        yield return t_audioReq;
                        if (t_audioReq.asset != null)
                        {
                            audioClips.Add("sum", (t_audioReq.asset as AudioClip));
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }
        public class SubWord_EightCutViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public SubWordResData subWordRes;

            public SubWord_EightCutViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                SubWordResData subWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.subWordRes = subWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();

                    if (App.Inst.tableMgr.Find<MentResDataTable>().Find() != null)
                    {
                        lst = subWordRes.GetAudioNameListOfMent(subWordRes.ecv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = subWordRes.GetAudioNameListOfMent(subWordRes.ecv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = subWordRes.GetAudioNameListOfMent(subWordRes.ecv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = subWordRes.GetAudioNameListOfMent(subWordRes.ecv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = subWordRes.GetAudioNameListOfMent(subWordRes.ecv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }

                        for (int t_cnt = 0; t_cnt < 8; t_cnt++)
                        {
                            string audioNm = subWordRes.GetEightCutAudio(t_cnt);
                            audioNms.Add(audioNm);
                        }
                    }

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }

        public class SubWord_StaffPlayViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public SubWordResData subWordRes;

            public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

            public SubWord_StaffPlayViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                SubWordResData subWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.subWordRes = subWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Debug.Log("SubWord_StaffPlayViewParameter.Load.0");

                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();

                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if(_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_spv_enter_list); if(lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_spv_play_start_list); if(lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_spv_1_star_list); if(lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_spv_2_star_list); if(lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_spv_3_star_list); if(lst != null) { audioNms.AddRange(lst); }
                    }

                    string audioNm = subWordRes.GetExampleAudio();
                    audioNms.Add(audioNm);

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                if (t_audioReq.asset != null)
                                {
                                    audioClips.Add(t_itor, (t_audioReq.asset as AudioClip));
                                }
                            }
                        }
                    }
                }

                if (imageAB != null)
                {
                    string imageName = subWordRes.GetImage();

                    Debug.Log("DataMgr.SubWord_StaffPlayViewParameter.0  imageName: " + imageName);

                    if (!string.IsNullOrEmpty(imageName) && !sprites.ContainsKey(imageName))
                    {
                        var t_imgReq = imageAB.LoadAssetAsync<UnityEngine.U2D.SpriteAtlas>("Atlas");

                        Debug.Log("DataMgr.SubWord_StaffPlayViewParameter.1  t_imgReq: " + t_imgReq);

                        yield return t_imgReq;

                        if (t_imgReq.asset != null)
                        {
                            Sprite sprite = (t_imgReq.asset as UnityEngine.U2D.SpriteAtlas).GetSprite(imageName);

                            
                            Debug.Log("DataMgr.SubWord_StaffPlayViewParameter.2  imageName: " + imageName + "  sprite: " + sprite);

                            if (sprite != null)
                            {
                                sprites.Add(imageName, sprite);

                                Debug.Log("DataMgr.SubWord_StaffPlayViewParameter.3  sprite is added.");
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                sprites.Clear();
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }

            public Sprite FindSprite(string spriteName)
            {
                Sprite sprite;
                if (sprites.TryGetValue(spriteName, out sprite))
                {
                    return sprite;
                }
                return null;
            }
        }

        public class SubWord_StaffRecordViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public SubWordResData subWordRes;

            public SubWord_StaffRecordViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                SubWordResData subWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.subWordRes = subWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Debug.Log("SubWord_StaffRecordViewParameter.Load.0");

                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();
                    
                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_srv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_srv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_srv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_srv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_srv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_srv_rec_start_list); if (lst != null) { audioNms.AddRange(lst); }

                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_s); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_a); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_b); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_c); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_f); if (lst != null) { audioNms.AddRange(lst); }
                    }

                    string audioNm = subWordRes.GetExampleAudio();
                    audioNms.Add(audioNm);

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                if (t_audioReq.asset != null)
                                {
                                    audioClips.Add(t_itor, (t_audioReq.asset as AudioClip));
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }

        public class SubWord_Quiz1ViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public SubWordResData subWordRes;

            public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

            public SubWord_Quiz1ViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                SubWordResData subWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.subWordRes = subWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Debug.Log("SubWord_Quiz1ViewParameter.Load.0");

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();
                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q1v_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q1v_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q1v_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q1v_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q1v_3_star_list); if (lst != null) { audioNms.AddRange(lst); }

                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_s); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_a); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_b); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_c); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_f); if (lst != null) { audioNms.AddRange(lst); }
                    }

                    audioNms.Add(subWordRes.GetQuizAudio());
                    audioNms.Add(subWordRes.GetQuiz1CorrectAudio());
                    lst = subWordRes.GetQuiz1WrongAudioes(); if (lst != null) { audioNms.AddRange(lst); }

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                if (t_audioReq.asset != null)
                                {
                                    audioClips.Add(t_itor, (t_audioReq.asset as AudioClip));
                                }
                            }
                        }
                    }
                }

                if (imageAB != null)
                {
                    string imageName = subWordRes.GetQuiz1Image();

                    if (!string.IsNullOrEmpty(imageName) && !sprites.ContainsKey(imageName))
                    {
                        var t_imgReq = imageAB.LoadAssetAsync<UnityEngine.U2D.SpriteAtlas>("Atlas");

                        yield return t_imgReq;

                        if (t_imgReq.asset != null)
                        {
                            Sprite sprite = (t_imgReq.asset as UnityEngine.U2D.SpriteAtlas).GetSprite(imageName);

                            if (sprite != null)
                            {
                                sprites.Add(imageName, sprite);
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                sprites.Clear();
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
            
            public Sprite FindSprite(string spriteName)
            {
                Sprite sprite;
                if (sprites.TryGetValue(spriteName, out sprite))
                {
                    return sprite;
                }
                return null;
            }
        }

        public class SubWord_Quiz2ViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public SubWordResData subWordRes;

            public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

            public SubWord_Quiz2ViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                SubWordResData subWordRes
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.subWordRes = subWordRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Debug.Log("SubWord_Quiz2ViewParameter.Load.0");

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();
                    string audioNm;

                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q2v_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q2v_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q2v_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q2v_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_q2v_3_star_list); if (lst != null) { audioNms.AddRange(lst); }

                        lst = subWordRes.GetAudioNameListOfMent(subWordRes.quiz_2_correct_audio_list);
                        Debug.Log("SubWord_Quiz2ViewParameter.Load.1  quiz_2_correct_audio_list" + string.Join(", ", subWordRes.quiz_2_correct_audio_list) + "  t_audioNmLst: " + lst);
                        if (subWordRes.quiz_2_correct_audio_list.Length > 0){ audioNms.AddRange(lst); }
                        lst = subWordRes.GetAudioNameListOfMent(subWordRes.quiz_2_wrong_audio_list);
                        if (subWordRes.quiz_2_wrong_audio_list.Length > 0){ audioNms.AddRange(lst); }

                        audioNm = subWordRes.GetAudioTrimName(subWordRes.quiz_audio);
                        audioNms.Add(audioNm);

                        for (int t_cnt = 0; t_cnt < 8; t_cnt++)
                        {
                            audioNm = subWordRes.GetEightCutAudio(t_cnt);
                            audioNms.Add(audioNm);
                        }
                    }

                    
                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }
                }

                if (imageAB != null)
                {
                    string imageName = subWordRes.GetQuiz2Image();

                    if (!string.IsNullOrEmpty(imageName) && !sprites.ContainsKey(imageName))
                    {
                        var t_imgReq = imageAB.LoadAssetAsync<UnityEngine.U2D.SpriteAtlas>("Atlas");

                        yield return t_imgReq;

                        if (t_imgReq.asset != null)
                        {
                            Sprite sprite = (t_imgReq.asset as UnityEngine.U2D.SpriteAtlas).GetSprite(imageName);

                            if (sprite != null)
                            {
                                sprites.Add(imageName, sprite);
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                sprites.Clear();
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
            
            public Sprite FindSprite(string spriteName)
            {
                Sprite sprite;
                if (sprites.TryGetValue(spriteName, out sprite))
                {
                    return sprite;
                }
                return null;
            }
        }
        public class SubWord_SubWordViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public WordCCResData wordCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public List<SubWordResData> subWordReses;
            public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

            public SubWord_SubWordViewParameter(
                UnitResData unitResData,
                WordCCResData wordCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                List<SubWordResData> subWordReses
            )
            {
                this.unitResData = unitResData;
                this.wordCCResData = wordCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.subWordReses = subWordReses;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 복수형 음절 음성 로드 처리
                if (voiceAB != null)
                {
                    foreach (var subWord in subWordReses)
                    {
                        if (imageAB != null)
                        {
                            var imageName = subWord.GetSubWordAllImage();

                            if (!string.IsNullOrEmpty(imageName) && !sprites.ContainsKey(imageName))
                            {
                                var acReq = imageAB.LoadAssetAsync<UnityEngine.U2D.SpriteAtlas>("Atlas");

                                yield return acReq;

                                if (acReq.asset != null)
                                {
                                    Sprite sprite = (acReq.asset as UnityEngine.U2D.SpriteAtlas).GetSprite(imageName);

                                    if (sprite != null)
                                    {
                                        sprites.Add(imageName, sprite);
                                    }
                                }
                            }
                        }
                    }

                    
                    List<string> lst;
                    List<string> audioNms = new List<string>();
                    
                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_swv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_swv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_swv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_swv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.sw_swv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }

                        string audioNm;
                        foreach (var subWord in subWordReses)
                        {
                            audioNm = subWord.GetAudio();
                            audioNms.Add(audioNm);
                        }

                        audioNm = wordCCResData.word_display_name;
                        audioNms.Add(audioNm);
                    }

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                sprites.Clear();
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
            
            public Sprite FindSprite(string spriteName)
            {
                Sprite sprite;
                if (sprites.TryGetValue(spriteName, out sprite))
                {
                    return sprite;
                }
                return null;
            }
        }

        public class Book_StaffPlayViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public BookCCResData bookCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public BookResData bookRes;

            public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

            public Book_StaffPlayViewParameter(
                UnitResData unitResData,
                BookCCResData bookCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                BookResData bookRes
            )
            {
                this.unitResData = unitResData;
                this.bookCCResData = bookCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.bookRes = bookRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();
                    
                    string audioNm;

                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_spv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_spv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_spv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_spv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_spv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }

                        audioNm = bookRes.GetExampleAudio();
                        audioNms.Add(audioNm);

                        var exampleWords = bookRes.GetExampleWords();
                        if (exampleWords != null)
                        {
                            foreach (var t_word in exampleWords)
                            {
                                string trimWord = SceneParameter.TrimSymbols(t_word);

                                LetterResData t_wordResData = App.Inst.tableMgr.Find<LetterResDataTable>().Find("wrd_" + trimWord);
                                if (t_wordResData != null)
                                {
                                    lst = t_wordResData.GetSpellAudioes(); if (lst != null) { audioNms.AddRange(lst); }
                                }
                            }
                        }
                    }
                    

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }
                }

                if (imageAB != null)
                {
                    var imageName = bookRes.GetExampleImage();

                    if (!string.IsNullOrEmpty(imageName) && !sprites.ContainsKey(imageName))
                    {
                        var acReq = imageAB.LoadAssetAsync<UnityEngine.U2D.SpriteAtlas>("Atlas");

                        yield return acReq;

                        if (acReq.asset != null)
                        {
                            Sprite sprite = (acReq.asset as UnityEngine.U2D.SpriteAtlas).GetSprite(imageName);

                            if (sprite != null)
                            {
                                sprites.Add(imageName, sprite);
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                sprites.Clear();
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
            
            public Sprite FindSprite(string spriteName)
            {
                Sprite sprite;
                if (sprites.TryGetValue(spriteName, out sprite))
                {
                    return sprite;
                }
                return null;
            }
        }

        public class Book_StaffRecordViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public BookCCResData bookCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public BookResData bookRes;

            public Book_StaffRecordViewParameter(
                UnitResData unitResData,
                BookCCResData bookCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                BookResData bookRes
            )
            {
                this.unitResData = unitResData;
                this.bookCCResData = bookCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.bookRes = bookRes;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Unload();

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // 오디오 보이스 로드 처리
                if (voiceAB != null)
                {
                    List<string> lst;
                    List<string> audioNms = new List<string>();

                    MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                    if (_ment_ != null)
                    {
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_srv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_srv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_srv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_srv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_srv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.bk_srv_rec_start_list); if (lst != null) { audioNms.AddRange(lst); }

                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_s); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_a); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_b); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_c); if (lst != null) { audioNms.AddRange(lst); }
                        lst = _ment_.GetAudioNameListOfMent(_ment_.cm_fdb_grade_f); if (lst != null) { audioNms.AddRange(lst); }
                    }

                    string audioNm = bookRes.GetExampleAudio();
                    audioNms.Add(audioNm);

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                if (t_audioReq.asset != null)
                                {
                                    audioClips.Add(t_itor, (t_audioReq.asset as AudioClip));
                                }
                            }
                        }
                    }
                    

                    // 음절 오디오
                    var exampleWords = bookRes.GetExampleWords();
                    if (exampleWords != null)
                    {
                        foreach (var t_word in exampleWords)
                        {
                            string trimWord = SceneParameter.TrimSymbols(t_word);

                            LetterResData t_wordResData = App.Inst.tableMgr.Find<LetterResDataTable>().Find("wrd_" + trimWord);
                            if (t_wordResData != null)
                            {
                                var spellAudioes = t_wordResData.GetSpellAudioes();
                                if (spellAudioes != null)
                                {
                                    foreach (var t_itor in spellAudioes)
                                    {
                                        if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                                        {
                                            var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor);

                                            yield return t_audioReq;

                                            if (t_audioReq.asset != null)
                                            {
                                                audioClips.Add(t_itor, (t_audioReq.asset as AudioClip));
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }

        public class BookGroup_BookPlayViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public BookCCResData bookCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public List<BookResData> bookReses;

            public BookGroup_BookPlayViewParameter(
                UnitResData unitResData,
                BookCCResData bookCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                List<BookResData> bookReses
            )
            {
                this.unitResData = unitResData;
                this.bookCCResData = bookCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.bookReses = bookReses;
            }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                foreach(var t_bookRes in bookReses)
                {
                    // 오디오 보이스 로드 처리
                    if (voiceAB != null)
                    {
                        List<string> lst;
                        List<string> audioNms = new List<string>();

                        string audioNm;

                        MentResData _ment_ = App.Inst.tableMgr.Find<MentResDataTable>().Find();
                        if (_ment_ != null)
                        {
                            lst = _ment_.GetAudioNameListOfMent(_ment_.bg_bpv_enter_list); if (lst != null) { audioNms.AddRange(lst); }
                            lst = _ment_.GetAudioNameListOfMent(_ment_.bg_bpv_play_start_list); if (lst != null) { audioNms.AddRange(lst); }
                            lst = _ment_.GetAudioNameListOfMent(_ment_.bg_bpv_1_star_list); if (lst != null) { audioNms.AddRange(lst); }
                            lst = _ment_.GetAudioNameListOfMent(_ment_.bg_bpv_2_star_list); if (lst != null) { audioNms.AddRange(lst); }
                            lst = _ment_.GetAudioNameListOfMent(_ment_.bg_bpv_3_star_list); if (lst != null) { audioNms.AddRange(lst); }

                            audioNm = t_bookRes.GetExampleAudio();
                            audioNms.Add(audioNm);

                            var exampleWords = t_bookRes.GetExampleWords();
                            if (exampleWords != null)
                            {
                                foreach (var t_word in exampleWords)
                                {
                                    string trimWord = SceneParameter.TrimSymbols(t_word);
                                    LetterResData t_wordResData = App.Inst.tableMgr.Find<LetterResDataTable>().Find("wrd_" + trimWord);
                                    if (t_wordResData != null)
                                    {
                                        lst = t_wordResData.GetSpellAudioes(); if (lst != null) { audioNms.AddRange(lst); }
                                    }
                                }
                            }
                        }

                        if (audioNms != null && audioNms.Count > 0)
                        {
                            foreach (var t_itor in audioNms)
                            {
                                if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                                {
                                    var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                    yield return t_audioReq;

                                    AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                    if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                    {
                                        audioClips.Add(t_itor, t_audioClip);
                                    }
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }

        public class Review_A_ViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public ReviewCCResData reviewCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public ReviewResData reviewRes;
            public List<SubWordResData> subWordReses;

            public Review_A_ViewParameter(
                UnitResData unitResData,
                ReviewCCResData reviewCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                ReviewResData reviewRes,
                List<SubWordResData> subWordReses
            )
            {
                this.unitResData = unitResData;
                this.reviewCCResData = reviewCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.reviewRes = reviewRes;
                this.subWordReses = subWordReses;
            }

            public UnityEngine.Video.VideoClip recordVideoClip { get; set; }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                Debug.Log("DataMgr.Review_A_ViewParameter.Load.0");

                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                // store 녹화 오디오 로드 처리
                if (voiceAB != null)
                {
                    List<string> audioNms = new List<string>();

                    string audioNm;
                    foreach (var subWord in subWordReses)
                    {
                        audioNm = subWord.GetAudio();
                        audioNms.Add(audioNm);
                    }

                    if (audioNms != null && audioNms.Count > 0)
                    {
                        foreach (var t_itor in audioNms)
                        {
                            if (!string.IsNullOrEmpty(t_itor) && !audioClips.ContainsKey(t_itor))
                            {
                                var t_audioReq = voiceAB.LoadAssetAsync<AudioClip>(t_itor.Trim());

                                yield return t_audioReq;

                                AudioClip t_audioClip = t_audioReq.asset as AudioClip;

                                if (t_audioClip != null && !audioClips.ContainsKey(t_itor))
                                {
                                    audioClips.Add(t_itor, t_audioClip);
                                }
                            }
                        }
                    }
                }

                yield return null;

                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                audioClips.Clear();
                imageAB = null;
                voiceAB = null;
            }
        }

        public class Review_B_ViewParameter : SceneParameter
        {
            public UnitResData unitResData;
            public ReviewCCResData reviewCCResData;
            public CurriculumInfo curriculumInfo;
            public int viewTypeIndex;
            public ReviewResData reviewRes;
            public List<SubWordResData> subWordReses;

            public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

            public Review_B_ViewParameter(
                UnitResData unitResData,
                ReviewCCResData reviewCCResData,
                CurriculumInfo curriculumInfo,
                int viewTypeIndex,
                ReviewResData reviewRes,
                List<SubWordResData> subWordReses
            )
            {
                this.unitResData = unitResData;
                this.reviewCCResData = reviewCCResData;
                this.curriculumInfo = curriculumInfo;
                this.viewTypeIndex = viewTypeIndex;
                this.reviewRes = reviewRes;
                this.subWordReses = subWordReses;
            }

            public UnityEngine.Video.VideoClip recordVideoClip { get; set; }

            public override System.Collections.IEnumerator Load(AssetBundle imageAB, AssetBundle voiceAB, System.Action<bool> onFinished)
            {
                this.imageAB = imageAB;
                this.voiceAB = voiceAB;

                yield return null;

                if (imageAB != null)
                {
                    var atlasReq = imageAB.LoadAssetAsync<UnityEngine.U2D.SpriteAtlas>("Atlas");
                    yield return atlasReq;
                    var t_atlas = atlasReq.asset as UnityEngine.U2D.SpriteAtlas;
                    if (t_atlas != null)
                    {
                        foreach (var subWord in subWordReses)
                        {
                            var t_subWordImageNm = subWord.GetSubWordAllImage();
                            if (!string.IsNullOrEmpty(t_subWordImageNm) && !sprites.ContainsKey(t_subWordImageNm))
                            {
                                var t_sprite = t_atlas.GetSprite(t_subWordImageNm);
                                if (t_sprite != null)
                                {
                                    sprites.Add(t_subWordImageNm, t_sprite);
                                }
                            }
                        }
                    }
                }


                onFinished?.Invoke(true);
            }

            public override void Unload()
            {
                sprites.Clear();
                imageAB = null;
                voiceAB = null;
            }
            
            public Sprite FindSprite(string spriteName)
            {
                Sprite sprite;
                if (sprites.TryGetValue(spriteName, out sprite))
                {
                    return sprite;
                }
                return null;
            }
        }

        #endregion " SCENE_PARAMETERS "

        #region " SCORES "

        public class ScoreInfo
        {
            public enum SCORETYPE
            {
                LISTEN = 0x00,
                RECORD,
                REVIEW,
                QUIZ
            };

            public int _repeatCount = 0;
            public SCORETYPE _scoreType;

            public int _maxRepeatCount = 3;
            public float _evaluateScore = -1f;

            public ScoreInfo(string viewType = "")
            {
                switch (viewType)
                {
                    case "SW_Q1V":
                    case "SW_Q2V": this._scoreType = SCORETYPE.QUIZ; this._maxRepeatCount = 1; break;
                    case "RV_APV":
                    case "RV_BPV": this._scoreType = SCORETYPE.REVIEW; this._maxRepeatCount = 1; break;
                    case "MW_SRV":
                    case "SW_SRV": this._scoreType = SCORETYPE.RECORD; this._maxRepeatCount = 3; break;
                    default: this._scoreType = SCORETYPE.LISTEN; this._maxRepeatCount = 3; break;
                }
                this._repeatCount = 0;
                this._evaluateScore = -1f;
            }
            
            public virtual int GetMaxRepeatCount() { return this._maxRepeatCount; }
            public virtual int GetRepeatCount() { return this._repeatCount; }
            public virtual void SetRepeatCount(int count) { this._repeatCount = count; }

            public virtual float GetEvaluateScore() { return this._evaluateScore; }
            public virtual void SetEvaluateScore(float score) { this._evaluateScore = score; }
            public virtual void ResetEvaluateScore() { this._evaluateScore = -1f; }

            public virtual SCORETYPE GetScoType() { return this._scoreType; }
            public virtual void SetScoType(SCORETYPE type) { this._scoreType = type; }

            public virtual ScoreInfo Clone()
            {
                return new ScoreInfo("")
                {
                    _maxRepeatCount = this._maxRepeatCount,
                    _scoreType = this._scoreType,
                    _repeatCount = this._repeatCount,
                    _evaluateScore = this._evaluateScore,
                };
            }
        }
        public class MW_ECV : ScoreInfo { }
        public class MW_SPV : ScoreInfo { }
        public class MW_SRV : ScoreInfo { }
        public class MW_VPV : ScoreInfo { }

        public class SW_ECV : ScoreInfo { }
        public class SW_SPV : ScoreInfo { }
        public class SW_SRV : ScoreInfo { }
        public class SW_Q1V : ScoreInfo { }
        public class SW_Q2V : ScoreInfo { }
        public class SW_SWV : ScoreInfo { }

        public class BK_SPV : ScoreInfo { }
        public class BK_SRV : ScoreInfo { }
        public class BG_BPV : ScoreInfo { }

        public class RV_APV : ScoreInfo { }
        public class RV_BPV : ScoreInfo { }

        #endregion " SCORES "

        #region " SELECTED_UNIT_INFO "

        abstract public class SelectedUnitInfo
        {
            public UnitResData unitResData;
        };

        public class SelectedWordUnitInfo : SelectedUnitInfo
        {
            public WordCCResData wordCCResData;
            public int wordCCIndex = -1;
        };

        public class SelectedBookUnitInfo : SelectedUnitInfo
        {
            public BookCCResData bookCCResData;
            public int bookCCIndex = -1;
        };

        public class SelectedReviewUnitInfo : SelectedUnitInfo
        {
            public ReviewCCResData reviewCCResData;
            public int reviewCCIndex = -1;
        };

        #endregion "SELECTED_UNIT_INFO "

        #region " USER_INFO "

        public string authKey { get; private set; } = string.Empty;
        public string userId { get; private set; } = string.Empty;
        public int userAge { get; private set; }
        public int userGender { get; private set; }
        public string academyName { get; private set; } = string.Empty;
        public string className { get; private set; } = string.Empty;
        public string userName { get; private set; } = string.Empty;
        public int starCount { get; private set; }

        public void CreateUserInfo()
        {
        }

        public void DeleteUserInfo()
        {
            starCount = 0;
            userName = string.Empty;
            className = string.Empty;
            academyName = string.Empty;
            userGender = 0;
            userAge = 0;
            userId = string.Empty;
            authKey = string.Empty;
        }

        public void SetAuthKey(string authKey) { this.authKey = authKey; }
        public void SetUserId(string userId) { this.userId = userId; }
        public void SetUserAge(int userAge) { this.userAge = userAge; }
        public void SetUserGender(int userGender) { this.userGender = userGender; }
        public void SetAcademyName(string academyName) { this.academyName = academyName; }
        public void SetClassName(string className) { this.className = className; }
        public void SetUserName(string userName) { this.userName = userName; }
        public void SetStarCount(int starCount) { this.starCount = starCount; }

        #endregion " USER_INFO "

        #region " GLOBAl_SCORE "

        public Dictionary<string, ScoreInfo> _svrSavedScoreInfos = new Dictionary<string, ScoreInfo>(); // 서버에 기록된 스코어 정보를 관리

        #region " OVERRIDES "
        public void Create()
        {
            this.CreateNoticeInfo();
            this.CreateUserInfo();
            this.CreateScoreInfo();
            this.CreateSelectedInfo();
            this.CreateSceneParameter();
	        this.CreateWordDictionary();
        }

        public void Delete()
        {
			this.DeleteWordDictionary();
            this.DeleteSceneParameter();
            this.DeleteSelectedInfo();
            this.DeleteScoreInfo();
            this.DeleteUserInfo();
            this.DeleteNoticeInfo();
        }

        #endregion " OVERRIDES "

        #region " VERSION "

        public int VersionGabOfFirst()
        {
            return GetVersionPart(1);
        }
        public int VersionGabOfSecond()
        {
            return GetVersionPart(2);
        }
        public int VersionGabOfThird()
        {
            return GetVersionPart(3);
        }
        private int GetVersionPart(int s_nst)
        {

            int t_crntVersion = 0;
            int t_lastVersion = 0;

            string[] splitter = new string[] { "." };

            try
            {
                // 현재 버전.
                Int32.TryParse(config.GetContentVersion().Split(splitter, System.StringSplitOptions.RemoveEmptyEntries)[s_nst - 1], out t_crntVersion);
                // 마스터컨피그에 있는 최종 버전.
#if UNITY_EDITOR
                Int32.TryParse(masterConfig.last_version_pc.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries)[s_nst - 1], out t_lastVersion);
#elif UNITY_STANDALONE
                Int32.TryParse(masterConfig.last_version_pc.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries)[s_nst - 1], out t_lastVersion);

#elif UNITY_ANDROID
                Int32.TryParse(masterConfig.last_version_android.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries)[s_nst - 1], out t_lastVersion);
#elif UNITY_IOS
                Int32.TryParse(masterConfig.last_version_ios.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries)[s_nst - 1], out t_lastVersion);
                
#endif

                return t_lastVersion - t_crntVersion;
            }
            catch (Exception)
            {
                string _err = "Config class" + " " + " cntt_version and last_cntt_version parsing error" + "   GetContentVersion: " + config.GetContentVersion() + "  s_nst: " + s_nst;
                Debug.Log("Error Exception" + "  " + "Config" + "  " + "msg: " + _err);
            }

            return 0;
        }

        #endregion " VERSION "

        #region " SCORE INFO "

        private const int MIN_SCORE_S = 95;
        private const int MIN_SCORE_A = 90;
        private const int MIN_SCORE_B = 80;
        private const int MIN_SCORE_C = 70;
        private const int MIN_SCORE_D = 0;

        public void CreateScoreInfo() { }
        public void DeleteScoreInfo() => this.ClearScoreInfos();
        public string MakeScoreInfoKey(string unitId, string categoryId, CurriculumInfo curriculumInfo, int viewIndex, string viewType)
        {
            return $"{unitId.ToUpper()}@{categoryId.ToUpper()}@{curriculumInfo.index.ToString()}@{curriculumInfo.id.ToUpper()}@{viewIndex}@{viewType.ToUpper()}";
        }
        
        public bool ConvertScoreKey(
            string scoreKey,
            out string unitResId,
            out string ccResId,
            out string ccIndex,
            out string ccEntityResId,
            out string viewIndex,
            out string viewType
        )
        {
            unitResId = string.Empty;
            ccResId = string.Empty;
            ccIndex = string.Empty;
            ccEntityResId = string.Empty;
            viewIndex = string.Empty;
            viewType = string.Empty;

            if (string.IsNullOrEmpty(scoreKey))
                return false;

            string[] lst = scoreKey.Split('@');

            if (lst.Length != 6)
                return false;

            unitResId = lst[0];
            ccResId = lst[1];
            ccIndex = lst[2];
            ccEntityResId = lst[3];
            viewIndex = lst[4];
            viewType = lst[5];

            return true;
        }

        public T GetScoreInfo<T>(string key) where T : ScoreInfo, new()
        {
            Debug.Log("DataMgr_Score.GetScoreInfo.0  key: " + key);
            
            ScoreInfo info;
            if (_svrSavedScoreInfos.TryGetValue(key, out info))
            {
                Debug.Log("DataMgr_Score.GetScoreInfo.1  key: " + key + "  scoreInfo: " + info + "  typeof(T).Name: " + typeof(T).Name);

                return info as T;
            }


            ScoreInfo tmpInfo = NewScoreInfo(typeof(T).Name);
            var t_val = new T() { _maxRepeatCount = tmpInfo._maxRepeatCount, _scoreType = tmpInfo._scoreType };

            Debug.Log("DataMgr_Score.GetScoreInfo.2  key: " + key + "  scoreInfo: " + t_val);

            return t_val;
        }

        public ScoreInfo GetScoreInfo(string key)
        {
            string[] t_splits = key.Split('@');
            string t_viewTypeNm = t_splits[t_splits.Length - 1];

            Debug.Log("DataMgr_Score.GetScoreInfo.0  key: " + key);

            ScoreInfo tmpInfo = new ScoreInfo(t_viewTypeNm);

            ScoreInfo info;
            if (_svrSavedScoreInfos.TryGetValue(key, out info))
            {
                info._maxRepeatCount = tmpInfo._maxRepeatCount;
                info._scoreType = tmpInfo._scoreType;

                Debug.Log("DataMgr_Score.GetScoreInfo.1  key: " + key + "  _scoreType: " + info._scoreType + "  _maxRepeatCount: " + info._maxRepeatCount);
                
                return info;
            }

            return tmpInfo;

        }

        public void SetScoreInfo(string key, ScoreInfo scoreInfo)
        {
            if (scoreInfo != null)
                _svrSavedScoreInfos[key] = scoreInfo;
        }

        public void ClearScoreInfos()
        {
            _svrSavedScoreInfos.Clear();
        }

        public GradeType CalculateUnitItemGrade(
            UnitResData unitResData,
            WordCCResData wordCCResData
        ) {
            if (unitResData == null || wordCCResData == null) return GradeType.INVALID;


            return CalculateUnitItemGrade(unitResData.id, wordCCResData.id, wordCCResData.curriculum);
        }
        public GradeType CalculateUnitItemGrade(
            UnitResData unitResData,
            BookCCResData bookCCResData
        )
        {
            if (unitResData == null || bookCCResData == null) return GradeType.INVALID;


            return CalculateUnitItemGrade(unitResData.id, bookCCResData.id, bookCCResData.curriculum);
        }
        public GradeType CalculateUnitItemGrade(
            UnitResData unitResData,
            ReviewCCResData reviewCCResData
        )
        {
            if (unitResData == null || reviewCCResData == null) return GradeType.INVALID;


            return CalculateUnitItemGrade(unitResData.id, reviewCCResData.id, reviewCCResData.curriculum);
        }

        private GradeType CalculateUnitItemGrade(
            string unitId,
            string ccResDataId,
            List<string> curriculumLst
        )
        {
            if (unitId == null || curriculumLst == null) return GradeType.INVALID;

            int fullRepCnt = 0;
            int maxRepCnt = 0;
            float evalScore = 0f;
            int normMaxRp = 0;
            bool existScore = true;
            for (int t_cnt = curriculumLst.Count, t_curinum = 0; t_curinum < t_cnt; t_curinum++)
            {
                CurriculumInfo t_curinfo = CurriculumInfo.GetCurriculumInfo(t_curinum, curriculumLst);
                if (t_curinfo == null || t_curinfo.viewTypes == null || t_curinfo.viewTypes.Count == 0) continue;

                for (int t_vidx = 0; t_vidx < t_curinfo.viewTypes.Count; t_vidx++)
                {
                    var viewType = t_curinfo.viewTypes[t_vidx];
                    if (!this.ExistScoreInfo(viewType))
                        continue;

                    string scoreKey = MakeScoreInfoKey(unitId, ccResDataId, t_curinfo, t_vidx, viewType);

                    ScoreInfo scoreInfo;
                    _svrSavedScoreInfos.TryGetValue(scoreKey, out scoreInfo);
                    if (scoreInfo == null)
                    {
                        scoreInfo = this.NewScoreInfo(viewType);
                        if (scoreInfo != null && t_vidx == 0)
                        {
                            existScore = false;
                        }

                        continue;
                    }

                    
                    if (scoreInfo.GetEvaluateScore() < 0f)
                    {
                        fullRepCnt += scoreInfo.GetRepeatCount();
                        maxRepCnt += scoreInfo.GetMaxRepeatCount();
                    }
                    else if (scoreInfo.GetRepeatCount() >= 0)
                    {
                        evalScore += scoreInfo.GetEvaluateScore();
                        normMaxRp += scoreInfo.GetMaxRepeatCount();
                    }
                }
            }

            if (existScore)
            {
                float score = 0f;
                if (maxRepCnt + normMaxRp > 0)
                {
                    score = ((float)fullRepCnt * 100f + evalScore) / (maxRepCnt + normMaxRp);
                }

                return this.CalculateScoreGrade(score);
            }

            return GradeType.INVALID;
        }

        public GradeType CalculateCurriculumItemGrade(
            UnitResData unitResData,
            WordCCResData wordCCResData,
            CurriculumInfo curriculumInfo
        ) {
            if (unitResData == null || wordCCResData == null
                || curriculumInfo == null || curriculumInfo.viewTypes == null || curriculumInfo.viewTypes.Count == 0
            ) return GradeType.INVALID;

            string unitId = unitResData.id;
            string ccResId = wordCCResData.id;

            return CalculateCurriculumItemGrade(unitId, ccResId, curriculumInfo);
        }

        public GradeType CalculateCurriculumItemGrade(
            UnitResData unitResData,
            BookCCResData bookCCResData,
            CurriculumInfo curriculumInfo
        ) {
            if (unitResData == null || bookCCResData == null
                || curriculumInfo == null || curriculumInfo.viewTypes == null || curriculumInfo.viewTypes.Count == 0
            ) return GradeType.INVALID;

            string unitId = unitResData.id;
            string ccResId = bookCCResData.id;

            return CalculateCurriculumItemGrade(unitId, ccResId, curriculumInfo);
        }
        public GradeType CalculateCurriculumItemGrade(
            UnitResData unitResData,
            ReviewCCResData reviewCCResData,
            CurriculumInfo curriculumInfo
        ) {
            if (unitResData == null || reviewCCResData == null
                || curriculumInfo == null || curriculumInfo.viewTypes == null || curriculumInfo.viewTypes.Count == 0
            ) return GradeType.INVALID;

            string unitId = unitResData.id;
            string ccResId = reviewCCResData.id;

            return CalculateCurriculumItemGrade(unitId, ccResId, curriculumInfo);
        }

        private GradeType CalculateCurriculumItemGrade(
            string unitId,
            string ccResId,
            CurriculumInfo curriculumInfo
        )
        {
            if (unitId == "" || ccResId == "" || curriculumInfo == null || curriculumInfo.viewTypes == null || curriculumInfo.viewTypes.Count == 0)
                return GradeType.INVALID;

            float fullScore = 0.0f;
            int maxRpCnt = 0;
            float evalScore = 0.0f;
            int normMaxRp = 0;
            bool existScore = false;
            
            for ( int vidx = 0; vidx < curriculumInfo.viewTypes.Count; vidx++)
            {
                var viewType = curriculumInfo.viewTypes[vidx];
                if (!this.ExistScoreInfo(viewType))
                    continue;

                string scoreKey = MakeScoreInfoKey(unitId, ccResId, curriculumInfo, vidx, viewType);

                ScoreInfo scoreInfo;
                if (!_svrSavedScoreInfos.TryGetValue(scoreKey, out scoreInfo))
                {
                    scoreInfo = this.NewScoreInfo(viewType);
                    if (scoreInfo == null)
                    {
                        Debug.Log("DataMgr.CalculateCurriculumItemGrade.1.1  It's not target of score.");
                    }
                    continue;
                }

                if (scoreInfo.GetEvaluateScore() < 0f)
                {
                    fullScore += ((((float)scoreInfo.GetRepeatCount()) * 30.0f / (float)scoreInfo.GetMaxRepeatCount()) + 70.0f) * scoreInfo.GetMaxRepeatCount();
                    maxRpCnt += scoreInfo.GetMaxRepeatCount();
                    existScore = true;
                }
                else if (scoreInfo.GetRepeatCount() >= 0)
                {
                    evalScore += scoreInfo.GetEvaluateScore();
                    normMaxRp += scoreInfo.GetMaxRepeatCount();
                    existScore = true;
                }
                else
                {
                    continue;
                }
            }

            if (existScore)
            {
                float score = 0f;
                if (maxRpCnt + normMaxRp > 0)
                {
                    score = (fullScore + evalScore) / (maxRpCnt + normMaxRp);
                }

                return this.CalculateScoreGrade(score);
            }

            return GradeType.INVALID;
        }

        public GradeType CalculateScoreGrade(float score)
        {


            if (score >= MIN_SCORE_S)
            {
                return GradeType.S;
            }
            else if (score >= MIN_SCORE_A)
            {
                return GradeType.A;
            }

            else if (score >= MIN_SCORE_B)
            {
                return GradeType.B;
            }

            if (score >= MIN_SCORE_C)
            {
                
                return GradeType.C;
            }
            else
            {

                return GradeType.D;
            }
        }

        public int CalculateScoreGainStar(float score)
        {
            int numberOfStar = 0;
            if (score >= MIN_SCORE_S)
            {
                numberOfStar = 5;
            }

            else if (score >= MIN_SCORE_A)
            {
                numberOfStar = 4;
            }

            else if (score >= MIN_SCORE_B)
            {
                numberOfStar = 3;
            }

            else if (score >= MIN_SCORE_C)
            {
                numberOfStar = 2;
            }

            else if (score >= MIN_SCORE_D)
            {
                numberOfStar = 0;
            }

            return numberOfStar;
        }

        /// 점수에 따른 멘트를 출력함.
        public string GetMentOfGrade(GradeType s_grade)
        {
            string result = "";
            switch (s_grade)
            {
                case GradeType.S: result = "Excellent!"; break;
                case GradeType.A: result = "Bravo!"; break;
                case GradeType.B: result = "Way to go!"; break;
                case GradeType.C: result = "Not bad."; break;
                default: result = "Oops, Try again."; break;
            }
            return result;
        }

        #endregion " SCORE INFO "

        private bool ExistScoreInfo(string viewType)
        {
            switch (viewType)
            {
                case "MW_ECV":
                case "MW_SPV":
                case "MW_SRV":
                case "MW_VPV":
                case "SW_ECV":
                case "SW_SPV":
                case "SW_SRV":
                case "SW_Q1V":
                case "SW_Q2V":
                case "SW_SWV":
                case "BK_SPV":
                case "BK_SRV":
                case "BG_BPV":
                case "RV_APV":
                case "RV_BPV":
                    return true;
                default:
                    return false;
            }
        }
        private ScoreInfo NewScoreInfo(string viewType)
        {
            return new ScoreInfo(viewType);
        }

        public string UnitListAPIData2Json(UnitListAPIData s_data)
        {
            if (s_data == null) return string.Empty;
            string t_serializeStr = JsonConvert.SerializeObject(s_data, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.All
            });

            Debug.Log("DataMgr_Score.UnitListAPIData2Json.0" + "  t_serializeStr: " + t_serializeStr);

            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(t_serializeStr));
        }
        public string ScoreInfo2Json(ScoreInfo scoreInfo)
        {
            if (scoreInfo == null)
                return string.Empty;
            return System.Convert.ToBase64String(
                System.Text.Encoding.UTF8.GetBytes(
                    JsonConvert.SerializeObject(
                        scoreInfo,
                        new JsonSerializerSettings()
                        {
                            TypeNameHandling = TypeNameHandling.All
                        }
                    )
                )
            );
        }
        public ScoreInfo Json2ScoreInfo(string scoreInfo)
        {
            if (String.IsNullOrEmpty(scoreInfo))
                return null;
            Newtonsoft.Json.Linq.JObject t_obj = Newtonsoft.Json.Linq.JToken.Parse(
                    System.Text.Encoding.UTF8.GetString(
                        System.Convert.FromBase64String(scoreInfo)
                    )
            ) as Newtonsoft.Json.Linq.JObject;
            if (t_obj == null)
                return null;

            Type t_type = typeof(ScoreInfo);
            string t_typeName = (string)t_obj["$type"];
            if (!string.IsNullOrEmpty(t_typeName))
            {
                Type t_namedType = Type.GetType(t_typeName, false);
                if (t_namedType == null || !typeof(ScoreInfo).IsAssignableFrom(t_namedType))
                    return null;
                t_type = t_namedType;
            }

            return t_obj.ToObject(t_type) as ScoreInfo;
        }

        #endregion " GLOBAl_SCORE "

        #region " SELECTED_INFO "

        public SelectedUnitInfo selectedUnitInfo { get; private set; }

        public void CreateSelectedInfo() { }
        public void DeleteSelectedInfo() { selectedUnitInfo = null; }
        public void SetSelectedInfo(
            UnitResData unitResData,
            WordCCResData wordCCResData
        )
        {
            selectedUnitInfo = new SelectedWordUnitInfo()
            {
                unitResData = unitResData,
                wordCCResData = wordCCResData,
                wordCCIndex = -1
            };
        }
        public void SetSelectedInfo(
            UnitResData unitResData,
            BookCCResData bookCCResData
        )
        {
            selectedUnitInfo = new SelectedBookUnitInfo()
            {
                unitResData = unitResData,
                bookCCResData = bookCCResData,
                bookCCIndex = -1
            };
        }
        public void SetSelectedInfo(
            UnitResData unitResData,
            ReviewCCResData reviewCCResData
        )
        {
            selectedUnitInfo = new SelectedReviewUnitInfo()
            {
                unitResData = unitResData,
                reviewCCResData = reviewCCResData,
                reviewCCIndex = -1
            };
        }

        public void SelSelectedCurriculumIndex(int ccIndex)
        {
            if (selectedUnitInfo != null && selectedUnitInfo is SelectedWordUnitInfo)
            {
                (selectedUnitInfo as SelectedWordUnitInfo).wordCCIndex = ccIndex;
            }
            else if (selectedUnitInfo != null && selectedUnitInfo is SelectedBookUnitInfo)
            {
                (selectedUnitInfo as SelectedBookUnitInfo).bookCCIndex = ccIndex;
            }
            else if (selectedUnitInfo != null && selectedUnitInfo is SelectedReviewUnitInfo)
            {
                (selectedUnitInfo as SelectedReviewUnitInfo).reviewCCIndex = ccIndex;
            }
        }

        #endregion

        #region " DICTIONARY "

        public Dictionary<string, List<string>> wordDic { get; set; } = new Dictionary<string, List<string>>();

        public void CreateWordDictionary()
		{
			Debug.Log("DataMgr.CreateWordDictionary.0");

			string t_lnSplitStr = "\\r\\n|\\n\\r|\\n|\\r";
			string t_path = "";


            Debug.Log("DataMgr.CreateWordDictionary.0.01");

            t_path = "cmu_dictionary/cmu_dict";

			TextAsset t_text = Resources.Load(t_path) as TextAsset;

            Debug.Log("DataMgr.CreateWordDictionary.0.02" + "  data: " + t_text);

            var lines = System.Text.RegularExpressions.Regex.Split(t_text.text, t_lnSplitStr);
            Debug.Log("DataMgr.CreateWordDictionary.0.1  start of initialization of wordDic.  t_path: " + t_path + "  lines.Length: " + lines.Length);

            this.AddWordDictionary(lines);

			t_path = "cmu_dictionary/cstm_cmu_dict";

			t_text = Resources.Load(t_path) as TextAsset;

			lines = System.Text.RegularExpressions.Regex.Split(t_text.text, t_lnSplitStr);

            this.AddWordDictionary(lines);
			Debug.Log("DataMgr.CreateWordDictionary.1  start of initialization of wordDic.  t_path: " + t_path + "  lines.Length: " + lines.Length);
        }

        private void AddWordDictionary(string[] s_lines)
        {
            for (int t_cnt = s_lines.Length, t_itor = 0; t_itor < t_cnt; t_itor++)
            {
                string[] t_splits = s_lines[t_itor].Trim().Split(' ');

                List<string> phoneticTypes = new List<string>();
                for (int t_int = 1; t_int < t_splits.Length; t_int++)
                {
                    if (!t_splits[t_int].Equals(" ") && !t_splits[t_int].Equals(""))
                    {
                        phoneticTypes.Add(t_splits[t_int]);
                    }
                }

                wordDic[t_splits[0].Trim()] = phoneticTypes;
            }
        }

        public void DeleteWordDictionary()
        {
            wordDic.Clear();
        }

        public List<string> GetPronounceOfWord(string s_word)
        {
            List<string> t_lst = new List<string>();

            if (wordDic.ContainsKey(s_word))
            {
                wordDic.TryGetValue(s_word, out t_lst);
            }

            return t_lst;
        }

        #endregion

        #region " CURRICULUM_SCENE_PARAMETER "
        public void CreateSceneParameter()
        {

        }

        public void DeleteSceneParameter()
        {
            this.ClearCurriculumSceneParameters();
        }

        List<List<SceneParameter>> _curriculumSceneParameters = new List<List<SceneParameter>>();

        public void BuildCurriculumSceneParameters()
        {
            this.ClearCurriculumSceneParameters();

            if (this.selectedUnitInfo is SelectedWordUnitInfo)
            {
                SelectedWordUnitInfo t_sui = this.selectedUnitInfo as SelectedWordUnitInfo;

                for (int t_cnt = t_sui.wordCCResData.GetCurriculumInfoCount(), t_curinum = 0; t_curinum < t_cnt; t_curinum++)
                {
                    CurriculumInfo t_curinfo = CurriculumInfo.GetCurriculumInfo(t_curinum, t_sui.wordCCResData.curriculum);
                    if (t_curinfo == null)
                    {
                        continue;
                    }
                    

                    List<SceneParameter> t_lst = new List<SceneParameter>();

                    for (int t_cnt2 = t_curinfo.viewTypes.Count, t_vidx = 0; t_vidx < t_cnt2; t_vidx++)
                    {
                        var t_vewType = t_curinfo.viewTypes[t_vidx];

                        switch (t_curinfo.GetCategoryType())
                        {
                            case CurriculumInfo.CTGRTYPE.MAINWORD:
                                {
                                    switch (t_vewType)
                                    {
                                        case "MW_ECV":
                                            {
                                                MainWordResData t_resData = App.Inst.tableMgr.Find<MainWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new MainWord_EightCutViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "MW_SPV":
                                            {
                                                MainWordResData t_resData = App.Inst.tableMgr.Find<MainWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new MainWord_StaffPlayViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "MW_SRV":
                                            {
                                                MainWordResData t_resData = App.Inst.tableMgr.Find<MainWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new MainWord_StaffRecordViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "MW_VPV":
                                            {
                                                MainWordResData t_resData = App.Inst.tableMgr.Find<MainWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new MainWord_VowelPlayViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;
                                    }
                                }
                                break;

                            case CurriculumInfo.CTGRTYPE.SUBWORD:
                                {
                                    switch (t_vewType)
                                    {
                                        case "SW_ECV":
                                            {
                                                SubWordResData t_resData = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new SubWord_EightCutViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "SW_SPV":
                                            {
                                                SubWordResData t_resData = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new SubWord_StaffPlayViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "SW_SRV":
                                            {
                                                SubWordResData t_resData = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new SubWord_StaffRecordViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "SW_Q1V":
                                            {
                                                SubWordResData t_resData = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new SubWord_Quiz1ViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "SW_Q2V":
                                            {
                                                SubWordResData t_resData = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new SubWord_Quiz2ViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;
                                    }
                                }
                                break;

                            case CurriculumInfo.CTGRTYPE.WORD_CC:
                                break;
                        }

                        if (t_vewType == "SW_SWV")
                        {
                            if (t_curinfo.GetCategoryType() == CurriculumInfo.CTGRTYPE.WORD_CC)
                            {
                                List<SubWordResData> lst = new List<SubWordResData>();
                                WordCCResData t_resData = App.Inst.tableMgr.Find<WordCCResDataTable>().Find(t_curinfo.id);
                                if (t_resData != null)
                                {
                                    for (int t_cnt3 = t_resData.GetCurriculumInfoCount(), t_curinum2 = 0; t_curinum2 < t_cnt3; t_curinum2++)
                                    {
                                        CurriculumInfo t_curinfo2 = CurriculumInfo.GetCurriculumInfo(t_curinum2, t_resData.curriculum);
                                        if (t_curinfo2 != null && t_curinfo2.GetCategoryType() == CurriculumInfo.CTGRTYPE.SUBWORD)
                                        {
                                            SubWordResData t_resData2 = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo2.id);
                                            if (t_resData2 != null)
                                            {
                                                if (!lst.Contains(t_resData2))
                                                {
                                                    lst.Add(t_resData2);
                                                }
                                            }
                                        }
                                    }

                                    if (lst.Count > 0)
                                    {
                                        t_lst.Add(new SubWord_SubWordViewParameter(t_sui.unitResData, t_sui.wordCCResData, t_curinfo, t_vidx, lst));
                                    }
                                }
                            }
                        }
                    }

                    if (t_lst.Count == 0)
                    {
                        continue;
                    }
                        

                    _curriculumSceneParameters.Add(t_lst);

                    if (t_sui.wordCCIndex == t_curinum)
                    {
                        _activatedSceneParameters = _curriculumSceneParameters[_curriculumSceneParameters.Count - 1];
                    }
                }

                if (_activatedSceneParameters == null && _curriculumSceneParameters.Count > 0)
                {
                    _activatedSceneParameters = _curriculumSceneParameters[0];
                }
            }
            else if (this.selectedUnitInfo is SelectedBookUnitInfo)
            {
                SelectedBookUnitInfo t_sui = this.selectedUnitInfo as SelectedBookUnitInfo;

                for (int t_cnt = t_sui.bookCCResData.GetCurriculumInfoCount(), t_curinum = 0; t_curinum < t_cnt; t_curinum++)
                {
                    CurriculumInfo t_curinfo = CurriculumInfo.GetCurriculumInfo(t_curinum, t_sui.bookCCResData.curriculum);
                    if (t_curinfo == null)
                    {
                        continue;
                    }


                    List<SceneParameter> t_lst = new List<SceneParameter>();

                    for (int t_cnt2 = t_curinfo.viewTypes.Count, t_vidx = 0; t_vidx < t_cnt2; t_vidx++)
                    {
                        var t_vewType = t_curinfo.viewTypes[t_vidx];

                        switch(t_curinfo.GetCategoryType())
                        {
                            case CurriculumInfo.CTGRTYPE.BOOK:
                                {
                                    switch(t_vewType)
                                    {
                                        case "BK_SPV":
                                            {
                                                BookResData t_resData = App.Inst.tableMgr.Find<BookResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new Book_StaffPlayViewParameter(t_sui.unitResData, t_sui.bookCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;

                                        case "BK_SRV":
                                            {
                                                BookResData t_resData = App.Inst.tableMgr.Find<BookResDataTable>().Find(t_curinfo.id);
                                                if (t_resData == null) continue;
                                                t_lst.Add(new Book_StaffRecordViewParameter(t_sui.unitResData, t_sui.bookCCResData, t_curinfo, t_vidx, t_resData));
                                            }
                                            break;
                                    }
                                }
                                break;

                            case CurriculumInfo.CTGRTYPE.BOOK_CC:
                                break;
                        }

                        if (t_vewType == "BG_BPV" && t_curinfo.GetCategoryType() == CurriculumInfo.CTGRTYPE.BOOK_CC)
                        {
                                List<BookResData> lst = new List<BookResData>();
                                BookCCResData t_resData = App.Inst.tableMgr.Find<BookCCResDataTable>().Find(t_curinfo.id);
                                if (t_resData != null)
                                {
                                    for (int t_cnt3 = t_resData.GetCurriculumInfoCount(), t_curinum2 = 0; t_curinum2 < t_cnt3; t_curinum2++)
                                    {
                                        CurriculumInfo t_curinfo2 = CurriculumInfo.GetCurriculumInfo(t_curinum2, t_resData.curriculum);
                                        if (t_curinfo2 != null && t_curinfo2.GetCategoryType() == CurriculumInfo.CTGRTYPE.BOOK)
                                        {
                                            BookResData t_resData2 = App.Inst.tableMgr.Find<BookResDataTable>().Find(t_curinfo2.id);
                                            if (t_resData2 != null)
                                            {
                                                if (!lst.Contains(t_resData2))
                                                {
                                                    lst.Add(t_resData2);
                                                }
                                            }
                                        }
                                    }

                                    if (lst.Count > 0)
                                    {
                                        t_lst.Add(new BookGroup_BookPlayViewParameter(t_sui.unitResData, t_sui.bookCCResData, t_curinfo, t_vidx, lst));
                                    }
                                }
                        }
                    }

                    if (t_lst.Count == 0)
                    {
                        continue;
                    }


                    _curriculumSceneParameters.Add(t_lst);

                    if (t_sui.bookCCIndex == t_curinum)
                    {
                        _activatedSceneParameters = _curriculumSceneParameters[_curriculumSceneParameters.Count - 1];
                    }
                }

                if (_activatedSceneParameters == null && _curriculumSceneParameters.Count > 0)
                {
                    _activatedSceneParameters = _curriculumSceneParameters[0];
                }
            }
            else if (this.selectedUnitInfo is SelectedReviewUnitInfo)
            {
                SelectedReviewUnitInfo t_sui = this.selectedUnitInfo as SelectedReviewUnitInfo;

                for (int t_cnt = t_sui.reviewCCResData.GetCurriculumInfoCount(), t_curinum = 0; t_curinum < t_cnt; t_curinum++)
                {
                    CurriculumInfo t_curinfo = CurriculumInfo.GetCurriculumInfo(t_curinum, t_sui.reviewCCResData.curriculum);
                    if (t_curinfo == null)
                    {
                        continue;
                    }


                    List<SceneParameter> t_lst = new List<SceneParameter>();

                    switch (t_curinfo.GetCategoryType())
                    {
                        case CurriculumInfo.CTGRTYPE.REVIEW_A:
                            {
                                ReviewResData t_resData = App.Inst.tableMgr.Find<ReviewResDataTable>().Find(t_curinfo.id);
                                if (t_resData != null)
                                {
                                    UnitResData t_unitResData = App.Inst.tableMgr.Find<UnitResDataTable>().Find(t_resData.unit_id);

                                    if (t_unitResData != null)
                                    {
                                        List<string> wordCurList = t_unitResData.GetWordCurriculumIds();

                                        if (wordCurList != null && wordCurList.Count > 0)
                                        {
                                            List<SubWordResData> subWordReses = new List<SubWordResData>();

                                            foreach (var t_iter in wordCurList)
                                            {
                                                WordCCResData t_resData2 = App.Inst.tableMgr.Find<WordCCResDataTable>().Find(t_iter);
                                                if (t_resData2 != null)
                                                {
                                                    for (int t_cnt2 = t_resData2.GetCurriculumInfoCount(), t_curinum2 = 0; t_curinum2 < t_cnt2; t_curinum2++)
                                                    {
                                                        CurriculumInfo t_curinfo2 = CurriculumInfo.GetCurriculumInfo(t_curinum2, t_resData2.curriculum);
                                                        if (t_curinfo2 != null && t_curinfo2.GetCategoryType() == CurriculumInfo.CTGRTYPE.SUBWORD)
                                                        {
                                                            SubWordResData t_resData3 = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo2.id);
                                                            if (t_resData3 != null)
                                                            {
                                                                subWordReses.Add(t_resData3);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (subWordReses.Count > 0)
                                            {
                                                t_lst.Add(new Review_A_ViewParameter(t_sui.unitResData, t_sui.reviewCCResData, t_curinfo, 0, t_resData, subWordReses));
                                            }
                                        }
                                    }
                                }
                            }
                            break;

                        case CurriculumInfo.CTGRTYPE.REVIEW_B:
                            {
                                ReviewResData t_resData = App.Inst.tableMgr.Find<ReviewResDataTable>().Find(t_curinfo.id);
                                if (t_resData != null)
                                {
                                    UnitResData t_unitResData = App.Inst.tableMgr.Find<UnitResDataTable>().Find(t_resData.unit_id);
                                    if (t_unitResData != null)
                                    {
                                        List<string> wordCurList = t_unitResData.GetWordCurriculumIds();

                                        if (wordCurList != null && wordCurList.Count > 0)
                                        {
                                            List<SubWordResData> subWordReses = new List<SubWordResData>();
                                            foreach (var t_iter in wordCurList)
                                            {
                                                WordCCResData t_resData2 = App.Inst.tableMgr.Find<WordCCResDataTable>().Find(t_iter);
                                                if (t_resData2 != null)
                                                {
                                                    for (int t_cnt2 = t_resData2.GetCurriculumInfoCount(), t_curinum2 = 0; t_curinum2 < t_cnt2; t_curinum2++)
                                                    {
                                                        CurriculumInfo t_curinfo2 = CurriculumInfo.GetCurriculumInfo(t_curinum2, t_resData2.curriculum);
                                                        if (t_curinfo2 != null && t_curinfo2.GetCategoryType() == CurriculumInfo.CTGRTYPE.SUBWORD)
                                                        {
                                                            SubWordResData t_resData3 = App.Inst.tableMgr.Find<SubWordResDataTable>().Find(t_curinfo2.id);
                                                            if (t_resData3 != null)
                                                            {
                                                                subWordReses.Add(t_resData3);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (subWordReses.Count > 0)
                                            {
                                                t_lst.Add(new Review_B_ViewParameter(t_sui.unitResData, t_sui.reviewCCResData, t_curinfo, 0, t_resData, subWordReses));
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }

                    if (t_lst.Count == 0)
                    {
                        continue;
                    }

                    _curriculumSceneParameters.Add(t_lst);

                    if (t_sui.reviewCCIndex == t_curinum)
                    {
                        _activatedSceneParameters = _curriculumSceneParameters[_curriculumSceneParameters.Count - 1];
                    }
                }

                if (_activatedSceneParameters == null && _curriculumSceneParameters.Count > 0)
                {
                    _activatedSceneParameters = _curriculumSceneParameters[0];
                }
            }
        }

        public void ClearCurriculumSceneParameters()
        {
            _activatedSceneParameters = null;
            _curriculumSceneParameters.Clear();
        }

        List<SceneParameter> _activatedSceneParameters = null;

        public List<SceneParameter> GetActivatedSceneParamters()
        {
            return _activatedSceneParameters;
        }

        public void ActivateNextSceneParameters()
        {
            if (_activatedSceneParameters == null)
            {
                return;
            }

            List<SceneParameter> t_lst = _activatedSceneParameters;
            _activatedSceneParameters = null;
            

            int t_idx = _curriculumSceneParameters.FindIndex(x => x == t_lst);

            if(t_idx != -1)
            {
                if((t_idx + 1) < _curriculumSceneParameters.Count)
                {
                    _activatedSceneParameters = _curriculumSceneParameters[t_idx + 1];
                }
            }
        }

        #endregion
    }
}
