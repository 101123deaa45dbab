// Stand-ins: namespaces of plug-ins that the game only names in `using` lines (a tweening library, a debug
// panel's utility library). Nothing of them is called; each holds one empty marker type so that the namespace exists.
namespace DG.Tweening { public static class StandIn { } }
namespace SRF { public static class StandIn { } }
namespace SRF.UI { public static class StandIn { } }
