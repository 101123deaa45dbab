// Stand-in for the Recognissimo speech recognition plug-in (namespace Recognissimo). The game's
// CstmSpeechRecognizer will call it; the [speech] issue fills it in (pocketsphinx). Until then the
// namespace holds one empty marker type so that it exists.
namespace Recognissimo { public static class StandIn { } }
