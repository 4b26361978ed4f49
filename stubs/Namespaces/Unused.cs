// Stand-in for namespaces the game's files import but use nothing from: DOTween (DG.Tweening), the
// store plug-in (Stores), the publisher's code (AssemblyCSharp, BelsaVio) and UnityEngine.Networking.
namespace DG.Tweening { internal static class Imported { } }
namespace Stores { internal static class Imported { } }
namespace AssemblyCSharp { internal static class Imported { } }
namespace BelsaVio { internal static class Imported { } }
namespace UnityEngine.Networking { internal static class Imported { } }
