// Stand-in for Cinemachine 2.x's Post Processing v2 extension (namespace Cinemachine.PostFX), which src/ names only in `using` lines: a marker so the namespace exists.
namespace Cinemachine.PostFX { internal static class CinemachinePostFXNamespace { } }
