// Stand-in for plug-in namespaces that src/ names only in `using` lines (A* Pathfinding, ActionCode, Animancer, Odin, Damage Numbers Pro, FreakyFly, I2 Localization, Master Audio, RotaryHeart, ScriptableObjectsArchitecture, TAM, Tarodev, UITools, Valteren, Vexe, YarnClasses, sc.runtime): one marker each so the namespace exists.
namespace Pathfinding { internal static class PathfindingNamespace { } }
namespace ActionCode.Math { internal static class ActionCodeMathNamespace { } }
namespace Animancer { internal static class AnimancerNamespace { } }
namespace Sirenix.OdinInspector { internal static class OdinInspectorNamespace { } }
namespace DamageNumbersPro { internal static class DamageNumbersProNamespace { } }
namespace FreakyFly { internal static class FreakyFlyNamespace { } }
namespace I2.Loc { internal static class I2LocNamespace { } }
namespace DarkTonic.MasterAudio { internal static class MasterAudioNamespace { } }
namespace RotaryHeart.Lib.SerializableDictionary { internal static class SerializableDictionaryNamespace { } }
namespace ScriptableObjectsArchitecture.Collections { internal static class ScriptableObjectsArchitectureCollectionsNamespace { } }
namespace TAM.Funkit { internal static class FunkitNamespace { } }
namespace TarodevController { internal static class TarodevControllerNamespace { } }
namespace UITools { internal static class UIToolsNamespace { } }
namespace Valteren.Util { internal static class ValterenUtilNamespace { } }
namespace Vexe.Runtime.Extensions { internal static class VexeRuntimeExtensionsNamespace { } }
namespace YarnClasses { internal static class YarnClassesNamespace { } }
namespace sc.runtime { internal static class ScRuntimeNamespace { } }
