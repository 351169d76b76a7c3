/*
 * Pushes caustics settings to shaders. SetGlobalParameters writes the inspector values as global
 * shader properties, UpdateCausticsAngle writes a rotation-only projection matrix, and the static
 * Apply copies a CausticsData set onto one material. OnEnable writes only height and depth, so the
 * other values reach shaders only when SetGlobalParameters is called.
 */
using UnityEngine; 
using UnityEngine.Rendering; 
using UnityEngine.Rendering.PostProcessing; 
using NaughtyAttributes;
/// <summary>
/// Runs in edit mode too, so OnEnable also sets height and depth in the editor.
/// </summary>
[ExecuteInEditMode]
public class CausticsController : MonoBehaviour 
{ 
	[Header( "CAUSTICS SETTINGS" )] 
	[SerializeField] public Texture2D causticsTexture; 
	/// <summary>
	/// HDR colour, so its components may exceed 1.
	/// </summary>
	[SerializeField] [ColorUsage( true, true )] public Color color; 
	[SerializeField] [Range( 0f, 3f )] public float tiling; 
	[SerializeField] [Range( 0f, 0.3f )] public float distortion; 
	[SerializeField] [Range( 0f, 10f )] public float falloff; 
	[Header( "HEIGHT AND DEPTH" )] 
        [SerializeField] public float causticsHeight;
        [SerializeField] public float causticsDepth;

        [Header( "LIGHT BEHAVIOR" )] 
            [SerializeField] [Range( 0.5f, 1f )] public float shallowsBias; 
            [SerializeField] [Range( 0f, 5f )] public float lightWrap;

            /// <summary>
            /// rgb_DistanceFromCamera is written to _CausticsRGBSplitDistanceFromCamera, and
            /// rgb_SplitOffsetAmount to _CausticsRGBSplitCameraDistance.
            /// </summary>
            [SerializeField] public float rgb_DistanceFromCamera;
            [SerializeField] public float rgb_SplitOffsetAmount;

	[Header( "OTHER SETTINGS" )] 
	[SerializeField] [Tooltip("If empty uses this object's rotation for caustics projection")] public Transform externalRotationReference; 
            [SerializeField] public float steppedTimeScale;
            [SerializeField] public float cameraFadeDistance;
            [SerializeField] public float cameraFadeOffset; 
        /// <summary>
        /// Looked up once per type, so each setter call passes an integer ID instead of a property
        /// name string.
        /// </summary>
        public static int CAUSTICS_MATRIX_ID = Shader.PropertyToID("_CausticsMatrix"); 
        public static int TEXTURE_ID = Shader.PropertyToID("_CausticsTex"); 
        public static int TILING_ID = Shader.PropertyToID("_CausticsTiling"); 
        public static int COLOR_ID = Shader.PropertyToID("_CausticsColor"); 
        public static int DISTORTION_ID = Shader.PropertyToID("_CausticsDistortion"); 
        public static int SPEED_ID = Shader.PropertyToID("_CausticsSpeed"); 
        public static int FALLOFF_ID = Shader.PropertyToID("_CausticsFalloff"); 
        public static int BRIGHTNESS_ID = Shader.PropertyToID("_CausticsBrightness"); 
        public static int CAUSTICS_HEIGHT_ID = Shader.PropertyToID("_CausticsHeight"); 
        public static int CAUSTICS_DEPTH_ID = Shader.PropertyToID("_CausticsDepth"); 
        public static int SHALLOWS_BIAS_ID = Shader.PropertyToID("_CausticsShallowsBias"); 
        public static int LIGHT_WRAP_ID = Shader.PropertyToID("_CausticsLightWrap"); 
        public static int TIMESCALE_ID = Shader.PropertyToID( "_CausticsTimeScale" );
        public static int RGB_SPLIT_DISTANCE_ID = Shader.PropertyToID( "_CausticsRGBSplitDistanceFromCamera" );
        public static int RGB_SPLIT_CAMERA_DISTANCE_ID = Shader.PropertyToID( "_CausticsRGBSplitCameraDistance" );
        public static int CAMERA_FADE_DISTANCE_ID = Shader.PropertyToID("_CausticsCameraFadeDistance");
        public static int CAMERA_FADE_OFFSET_ID = Shader.PropertyToID("_CausticsCameraFadeOffset"); 
        public static int KELP_GLOW_DIR_ID = Shader.PropertyToID("_KelpGlowDir"); 
	// The shader of the materials that take the caustics
	public Shader shader;

	/// <summary>
	/// Writes per-material values in place of the globals. Light wrap, time scale, RGB split and
	/// camera fade are not set here, and height and depth come from the data's voronoiMask.
	/// </summary>
	public static void Apply(Material material, DepthFogPPSSettings.CausticsData data)
	{
		material.SetMatrix(CAUSTICS_MATRIX_ID, data.matrix);
		material.SetTexture(TEXTURE_ID, data.texture);
		material.SetFloat(TILING_ID, data.tiling);
		material.SetColor(COLOR_ID, data.color);
		material.SetFloat(DISTORTION_ID, data.distortion);
		material.SetFloat(SPEED_ID, data.speed);
		material.SetFloat(FALLOFF_ID, data.falloff);
		material.SetFloat(BRIGHTNESS_ID, data.brightness);
		material.SetFloat(CAUSTICS_HEIGHT_ID, data.voronoiMask.height);
		material.SetFloat(CAUSTICS_DEPTH_ID, data.voronoiMask.depth);
		material.SetFloat(SHALLOWS_BIAS_ID, data.shallowsBias);
	}

	public void OnEnable()
	{
		Shader.SetGlobalFloat(CAUSTICS_HEIGHT_ID, causticsHeight);
		Shader.SetGlobalFloat(CAUSTICS_DEPTH_ID, causticsDepth);
	}
	public Quaternion GetRotation()
	{
		return ((externalRotationReference == null) ? transform.rotation : externalRotationReference.rotation);
	}
	public void UpdateCausticsAngle()
	{
		// Translation and scale are identity, so only the rotation affects the projection.
		Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, GetRotation(), Vector3.one);
		Shader.SetGlobalMatrix(CAUSTICS_MATRIX_ID, m);
	}
	public void SetGlobalParameters()
	{
		// Ranges such as tiling 0–3 and distortion 0–0.3 come from the inspector Range attributes;
		// values assigned from code pass through unclamped.
		Shader.SetGlobalTexture(TEXTURE_ID, causticsTexture);
		Shader.SetGlobalColor(COLOR_ID, color);
		Shader.SetGlobalFloat(TILING_ID, tiling);
		Shader.SetGlobalFloat(DISTORTION_ID, distortion);
		Shader.SetGlobalFloat(FALLOFF_ID, falloff);
		Shader.SetGlobalFloat(CAUSTICS_HEIGHT_ID, causticsHeight);
		Shader.SetGlobalFloat(CAUSTICS_DEPTH_ID, causticsDepth);
		Shader.SetGlobalFloat(SHALLOWS_BIAS_ID, shallowsBias);
		Shader.SetGlobalFloat(LIGHT_WRAP_ID, lightWrap);
		Shader.SetGlobalFloat( TIMESCALE_ID, steppedTimeScale );
		Shader.SetGlobalFloat(RGB_SPLIT_DISTANCE_ID, rgb_DistanceFromCamera);
		Shader.SetGlobalFloat(RGB_SPLIT_CAMERA_DISTANCE_ID, rgb_SplitOffsetAmount);
		Shader.SetGlobalFloat(CAMERA_FADE_DISTANCE_ID, cameraFadeDistance);
		Shader.SetGlobalFloat(CAMERA_FADE_OFFSET_ID, cameraFadeOffset );
	}
} 
