/*
 * Builds request URLs: master-config file paths from fixed tags, a retry URL kept in PlayerPrefs,
 * and the app-server base chosen by DataMgr.Config.IsRealService.
 */
using UnityEngine;

namespace Phonics
{
    public static class ServerConfigure
    {
        private static string MASTERCONFIG_URI = "https://config-host.example/masterconfig/";
        private static string CONTENTNAME_TAG = "cfg_2021_phonics_";
        private static string VERSION_TAG = "_20230829";

        public static string GetMasterConfigURI()
        {
            return MASTERCONFIG_URI + CONTENTNAME_TAG + "hb" + VERSION_TAG + ".txt";
        }

        public static string GetLocalMasterConfigURI()
        {
            return "dummy_api/" + CONTENTNAME_TAG + "hb" + VERSION_TAG + ".txt";
        }

        public static string GetMasterConfigBufferURI()
        {
            // PlayerPrefs.GetString returns an empty string when this key was never saved.
            string t_url = PlayerPrefs.GetString("masterconfig_retry_url");
            Debug.Log("DataMgr.Config.GetMasterConfigBufferURI.1   t_url: " + t_url);

            return t_url;
        }

        /// <summary>
        /// Reads App.Inst.dataMgr.masterConfig, so that config must be loaded before any app-server
        /// request is built.
        /// </summary>
        public static string GetCurrentAppServerIP()
        {
            if (DataMgr.Config.IsRealService == true)
                return App.Inst.dataMgr.masterConfig.realserver_ip;
            else
                return App.Inst.dataMgr.masterConfig.dummyserver_ip;
        }
    }
}
