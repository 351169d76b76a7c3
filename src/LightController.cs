/*
 * Keeps global shader, fog, post-processing, caustics and audio state in line with the player and
 * the loaded level. In edit mode, LateUpdate pushes only the player, viewport and sun globals.
 * OnValueChanged can also copy a DepthFogPPSSettings asset into the profiles and shader globals
 * for preview. In play mode, LateUpdate yaws this object toward the north marker or the sun. It
 * then clears the ambience flags when the level scene changes, runs UpdateAmbience, re-looks-up
 * the level data, pushes the same globals and runs distance culling. Falling, SetAirPocket and
 * UpdateReverbZone share the fallen and wasInAirPocket state and the two init flags.
 */
#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using System.Linq;
using System;
using FMODUnity;
using UnityEngine.Rendering.PostProcessing;
using FMOD;
using FMOD.Studio;
using NaughtyAttributes;

/// <summary>
/// ExecuteAlways makes Awake, OnEnable and LateUpdate run in the editor as well, which is why
/// LateUpdate and OnValueChanged branch on Application.isPlaying.
/// </summary>
[ExecuteAlways]
public class LightController : MonoBehaviour
{
    /// <summary>
    /// Set by whichever LightController ran Awake last; LateUpdate and OnValueChanged read
    /// snowCamera and sun through it, not through this.
    /// </summary>
    public static LightController instance;

    public void Awake()
    {
        instance = this;
    }
    public void OnEnable()
    {
        // Subscribing here and removing in OnDisable keeps one handler per enabled instance, so
        // each player death resets the debug blur once.
        PlayerCorpse.OnPlayerDeath += ClearDebugProfile;
    }
    public void OnDisable()
    {
        PlayerCorpse.OnPlayerDeath -= ClearDebugProfile;
    }
    /// <summary>
    /// Global shader property names. Several SetGlobal calls below pass the same names as string
    /// literals, so renaming a property means changing both places.
    /// </summary>
    public const string playerPositionString = "PlayerPosition";
    public const string skyColorString = "SkyColor";
    public const string horizonColorString = "SkyHorizonColor";
    public const string groundColorString = "SkyGroundColor";
    public const string fogColorString = "_FogFarColor";
    public const string fogMidColorString = "_FogMidColor";
    public const string fogDensityString = "FogDensity";
    public const string fogMaxDensityString = "FogMaxDensity";
    public const string sandColorString = "SandColor";
    public const string sandFresnelColorString = "SandFresnelColor";
    public const string glowstickString = "_Glowstick";
    public const string sandShadowColorString = "SandShadowColor";
    public const string grassColorString = "GrassColor";
    public const string rockColorString = "RockColor";
    public const string rockFresnelColorString = "RockFresnelColor";
    public const string yappHsvString = "YappHsv";
    public const string algaeColorStringA1 = "AlgaeColorA1";
    public const string algaeColorStringA2 = "AlgaeColorA2";
    public const string algaeColorStringB1 = "AlgaeColorB1";
    public const string algaeColorStringB2 = "AlgaeColorB2";
    public const string tideLine = "TideLine";
    public const string grassColorBString = "GrassColorB";
    public const string grassColorBIntensityString = "GrassColorBIntensity";
    public const string grassCurrentSpeedString = "GrassCurrentSpeed";
    public const string oceanSurfaceCookieColorString = "OceanSurfaceCookieColor";
    /// <summary>
    /// Integer IDs are filled once by the static constructor so per-frame Shader calls avoid
    /// hashing the name strings.
    /// </summary>
    public static int GODRAYS_ID;
    public static int CAUSTICS_MATRIX_ID;
    public static int TEXTURE_ID;
    public static int TILING_ID;
    public static int COLOR_ID;
    public static int DISTORTION_ID;
    public static int SPEED_ID;
    public static int FALLOFF_ID;
    public static int BRIGHTNESS_ID;
    public static int CAUSTICS_HEIGHT_ID;
    public static int CAUSTICS_DEPTH_ID;
    public static int SHALLOWS_BIAS_ID;
    public static int LIGHT_WRAP_ID;
    public static int TIMESCALE_ID;
    public static int SURFACECOLOR_ID;
    public static int OCEANSURFACECOOKIECOLOR_ID;
    public static int PORTRAITCOLOR_ID;
    public static int UMAMICRYSTALGLOW_ID;

    /// <summary>
    /// Runs once before the type is first used; Shader.PropertyToID gives the same ID for the same
    /// name for the whole session.
    /// </summary>
    static LightController()
    {
        GODRAYS_ID = Shader.PropertyToID("_GodRaysColor");
        CAUSTICS_MATRIX_ID = Shader.PropertyToID("CausticsMatrix");
        TEXTURE_ID = Shader.PropertyToID("_Texture");
        TILING_ID = Shader.PropertyToID("_Tiling");
        COLOR_ID = Shader.PropertyToID("_Color");
        DISTORTION_ID = Shader.PropertyToID("_Distortion");
        SPEED_ID = Shader.PropertyToID("_Speed");
        FALLOFF_ID = Shader.PropertyToID("_Falloff");
        BRIGHTNESS_ID = Shader.PropertyToID("_Brightness");
        CAUSTICS_HEIGHT_ID = Shader.PropertyToID("_CausticsHeight");
        CAUSTICS_DEPTH_ID = Shader.PropertyToID("_CausticsDepth");
        SHALLOWS_BIAS_ID = Shader.PropertyToID("_ShallowsBias");
        LIGHT_WRAP_ID = Shader.PropertyToID("SSSLightWrap");
        TIMESCALE_ID = Shader.PropertyToID("_TimeScale");
        SURFACECOLOR_ID = Shader.PropertyToID("_Surface_Color");
        OCEANSURFACECOOKIECOLOR_ID = Shader.PropertyToID("_FogColor");
        PORTRAITCOLOR_ID = Shader.PropertyToID("Color_D8AEDEB8");
        UMAMICRYSTALGLOW_ID = Shader.PropertyToID("Glow");
    }

    [HideInInspector]
    public float causticsTime;
    
    public Material skybox;

    [BoxGroup("References")]
    public PostProcessLayer layer;
    [BoxGroup("References")]
    public Light sun;
    [BoxGroup("References")]
    public CausticsController caustics;
    [BoxGroup("References")]
    public ParticleSystem godRays;
    [BoxGroup("References")]
    public ParticleSystem godRays_switch;
    /// <summary>
    /// Source values for the editor preview in OnValueChanged; play mode reads level data from the
    /// LevelManager instead.
    /// </summary>
    public DepthFogPPSSettings settings;
    
    [BoxGroup("Debug")]
    public PostProcessProfile debugProfile;
    [BoxGroup("Debug")]
    public bool debugUpdate;

    [BoxGroup("References")]
    public Transform followPlayer;
    [BoxGroup("References")]
    public Transform followViewport;
    [BoxGroup("References")]
    public Transform north;
    [BoxGroup("References")]
    public Transform surface;
    /// <summary>
    /// Falling compares the followed player's y against this: strictly below counts as under water
    /// and strictly above as out of it, while exactly equal changes nothing.
    /// </summary>
    [BoxGroup("References")]
    public float surfaceHeight;

    [BoxGroup("Trail Rendering")]
    public Camera snowCamera;

    [BoxGroup("Trail Rendering")]
    public ParticleSystem snowParticleRenderer;

    [BoxGroup("Trail Rendering")]
    public SpriteRenderer snowParticleSprite;

    [BoxGroup("Skybox")]
    public bool useSurfaceSkybox;
    [BoxGroup("Skybox")]
    public Material surfaceSkybox;
    [BoxGroup("Skybox")]
    public Material mainSkybox;

    [BoxGroup("Global Properties")]
    public Texture painterlyTex;

    public LayerCullDistanceManager layerCullDistanceManager;
    public float lerpedFog;

    /// <summary>
    /// While true, UpdateAmbience skips rewriting the ambience colors. It is cleared when the
    /// player leaves currAmbience or when the level scene differs from currReverbZone.scene.
    /// </summary>
    public bool ambienceInitialized;
    public DepthFogPPSSettings.Ambience currAmbience;
    /// <summary>
    /// Gates the reverb-zone shader colors in UpdateAmbience and the DSP update in
    /// UpdateReverbZone, which recomputes it on each call.
    /// </summary>
    public bool reverbZoneInitialized;
    public DepthFogPPSSettings.ReverbZone currReverbZone;
    /// <summary>
    /// Registry that UpdateDistanceCulling walks every play-mode frame, after pruning destroyed
    /// entries.
    /// </summary>
    public static List<DistanceCull> CULLABLE_OBJECTS = new List<DistanceCull>();
    
    /// <summary>
    /// True once the player has gone below surfaceHeight, so the splash or emerge sound plays once
    /// per crossing and not every frame.
    /// </summary>
    public bool fallen = false;
    /// <summary>
    /// Static so it survives scene changes; SetAirPocket writes it and Falling reads it to choose
    /// between the level's water source event and the ocean splash events.
    /// </summary>
    public static bool wasInAirPocket = false;
    public static bool setFirstTimeAirPocket;
    public GameObject oceanMesh;
    public Coroutine jumpThroughWaterRoutine;
    public AnimationCurve oceanBlurCurve;

    /// <summary>
    /// With no LevelManager in the loaded scenes, the ocean mesh animator is driven by
    /// JumpThroughWaterRoutine; the handle is kept in jumpThroughWaterRoutine.
    /// </summary>
    public void Start()
    {
        if(FindObjectOfType<LevelManager>() == null)
        {
            
            jumpThroughWaterRoutine = StartCoroutine(JumpThroughWaterRoutine());
        }
    }

    [Button]
    public void OnValueChanged()
    {
        // Acts only in edit mode with debugUpdate on, so play-mode values are never overwritten by
        // the preview asset.
        if(debugUpdate && (Application.isPlaying) == false)
        {
            // Copies every public field of the updated settings onto the original by reflection.
            // It then sets overrideState on each parameter so the profile's values are used over
            // the defaults.
            void Modify<T>(T original, T updated) where T : PostProcessEffectSettings
            {
                original.enabled.value = updated.enabled;
                foreach (var field in original.GetType().GetFields())
                {
                    field.SetValue(original, field.GetValue(updated));
                }
                foreach (var parameter in original.parameters)
                {
                    parameter.overrideState = true;
                }
            }
            try
            {
                // Any throw here, such as a missing component or profile setting, skips the rest
                // of these assignments, but the code after the catch still runs.
                sun.GetComponent<LightController>().debugProfile.GetSetting<LightingPPS>().intensity.value = settings.lighting.liftAndGainDebug.z;
                sun.GetComponent<LightController>().debugProfile.GetSetting<LightingPPS>().exposure.value = settings.lighting.exposure;
                sun.GetComponent<LightController>().debugProfile.GetSetting<LightingPPS>().shadowsColor.value = Color.black;
                sun.GetComponent<LightController>().debugProfile.GetSetting<LightingPPS>().liftAndGain.value = settings.lighting.liftAndGainDebug;
                sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().focusPoint.value = settings.blur.focusPoint;
                sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().focusScale.value = settings.blur.focusScale;
                sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().darkness.value = settings.blur.darkness;
                sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().brightnessThreshold.value = settings.blur.brightnessThreshold;
                sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().blurAmount.value = settings.blur.blurAmount;
                sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().sampleSpacing.value = settings.blur.sampleSpacing;
            }
            catch { } // This is probably a very bad approach, but it works
            // The layer's active LightingPPS and BlurPPS settings take the preview asset's values
            // through Modify.
            Modify(sun.GetComponent<LightController>().layer.GetSettings<LightingPPS>(), settings.lighting);
            Modify(sun.GetComponent<LightController>().layer.GetSettings<BlurPPS>(), settings.blur);

            // Caustics globals are set once for every shader that reads them, and then copied into
            // each matching material below.
            Shader.SetGlobalMatrix(CAUSTICS_MATRIX_ID, settings.caustics.data.matrix);
            
            Shader.SetGlobalTexture(TEXTURE_ID, settings.caustics.data.texture);
            Shader.SetGlobalFloat(TILING_ID, settings.caustics.data.tiling);
            Shader.SetGlobalColor(COLOR_ID, settings.caustics.data.color);
            Shader.SetGlobalFloat(DISTORTION_ID, settings.caustics.data.distortion);
            Shader.SetGlobalFloat(SPEED_ID, settings.caustics.data.speed);
            Shader.SetGlobalFloat(FALLOFF_ID, settings.caustics.data.falloff);
            Shader.SetGlobalFloat(BRIGHTNESS_ID, settings.caustics.data.brightness);
            
            Shader.SetGlobalFloat(CAUSTICS_HEIGHT_ID, settings.caustics.data.voronoiMask.height);
            Shader.SetGlobalFloat(CAUSTICS_DEPTH_ID, settings.caustics.data.voronoiMask.depth);
            Shader.SetGlobalFloat(SHALLOWS_BIAS_ID, settings.caustics.data.shallowsBias);
            
            Shader.SetGlobalVector("WorldSpaceLightPos0", settings.caustics.data.lightPos);

            // Only shared materials whose shader is the caustics controller's shader get the data;
            // empty material slots are skipped.
            foreach (var renderer in caustics.GetComponentsInChildren<Renderer>())
            {
                foreach (var material in renderer.sharedMaterials)
                {
                    if (material == null || material.shader != caustics.shader)
                        continue;

                    CausticsController.Apply(material, settings.caustics.data);
                }
            }
            // ParticleSystem.main is a struct wrapper, but setting a value through the local copy
            // still changes the particle system.
            var godRaysMainModule = godRays.main;
            godRaysMainModule.simulationSpeed = settings.caustics.godRaysSpeed;
            RenderSettings.fogColor = settings.fog.color;
            RenderSettings.fogDensity = settings.fog.density;

            Shader.SetGlobalColor(GODRAYS_ID, settings.caustics.godRaysColor);

            Shader.SetGlobalColor("SkyColor", settings.ambience.skyColor);

            Shader.SetGlobalColor("SkyHorizonColor", settings.ambience.skyHorizonColor);

            Shader.SetGlobalColor("SkyGroundColor", settings.ambience.skyGroundColor);

            Shader.SetGlobalColor("SandColor", settings.ambience.sandColor);

            Shader.SetGlobalColor("GrassColor", settings.ambience.grassColor);
            
            Shader.SetGlobalColor("RockColor", settings.ambience.rockColor);
            
            Shader.SetGlobalColor("RockFresnelColor", settings.ambience.rockFresnelColor);
            
            Shader.SetGlobalColor("SandFresnelColor", settings.ambience.sandFresnelColor);
            
            Shader.SetGlobalColor("SandShadowColor", settings.ambience.sandShadowColor);

            Shader.SetGlobalColor("YappHsv", settings.ambience.yappHsvColor);

            Shader.SetGlobalColor("AlgaeColorA1", settings.ambience.algaeColorA1);
            
            Shader.SetGlobalColor("AlgaeColorA2", settings.ambience.algaeColorA2);

            Shader.SetGlobalColor("AlgaeColorB1", settings.ambience.algaeColorB1);
            
            Shader.SetGlobalColor("AlgaeColorB2", settings.ambience.algaeColorB2);
            
            Shader.SetGlobalColor("_FanWaterColour", settings.ambience.fanWaterColor);

            // Reverb-zone biome values are sent as colors; TideLine packs the tide line multiplier
            // in x and the tidal range in y, with positive and negative infinity in z and w.
            Shader.SetGlobalColor("GrassColorB", settings.reverbZone.biome1color);
            Shader.SetGlobalColor("GrassColorBIntensity", settings.reverbZone.biome1colorIntensity);
            Shader.SetGlobalColor("GrassCurrentSpeed", settings.reverbZone.currentSpeedMult);
            Shader.SetGlobalColor("TideLine", new Vector4(settings.reverbZone.tideLineMult, settings.reverbZone.tidalRange, float.PositiveInfinity, float.NegativeInfinity));
            
            snowCamera.transform.position = LightController.instance.sun.transform.position;

            // After this, the snow camera sits 10000 units beneath its parent's origin, in the
            // parent's space.
            snowCamera.transform.localPosition = -10000 * Vector3.up;

            

            snowParticleRenderer.gameObject.SetActive(true);
            // Radius = screen height / orthographic size / sprite texture width; for example 1080
            // / 20 / 64 = 0.84375.
            Shader.SetGlobalFloat("_AREffectRadius_Player", (float)Screen.height / snowCamera.orthographicSize / snowParticleSprite.sprite.textureRect.width);

            // The render texture is resized to the screen so the interaction map lines up with
            // screen pixels.
            snowCamera.targetTexture.width = Screen.width;
            snowCamera.targetTexture.height = Screen.height;
        }
    }

    /// <summary>
    /// Resets blur on the sun's LightController debug profile to no blur and no darkness, with a
    /// brightness threshold of 1.
    /// </summary>
    [Button]
    public void ClearDebugProfile()
    {
        if(debugProfile != null)
        {
            sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().blurAmount.value = 0;
            sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().darkness.value = 0;
            sun.GetComponent<LightController>().debugProfile.GetSetting<BlurPPS>().brightnessThreshold.value = 1;
        }
    }
    
    public void LateUpdate()
    {
        // In edit mode only the position and matrix globals are pushed, then it returns; rotation,
        // ambience, the level data lookup and culling run only in play mode.
        if (!Application.isPlaying)
        {
            Shader.SetGlobalVector(playerPositionString, followPlayer.position);
            // Under exponential squared fog the north marker is used; otherwise the RenderSettings
            // sun stands in as the north position.
            Shader.SetGlobalVector("NorthPos", RenderSettings.fogMode == FogMode.ExponentialSquared ? north.position : RenderSettings.sun.transform.position);
            Shader.SetGlobalVector("NorthPosNotFog", north.position);
            Shader.SetGlobalVector("_AREffectPos_Player", followPlayer.position);
            Shader.SetGlobalVector("_ViewportCenter", followViewport.position);
            // Subtracts half the viewport's local scale, with x and y signed by right.x and up.y.
            // Example: center (10,5,0), scale (4,2,1), right.x = 1, up.y = 1 gives (10,5,0) -
            // (2,1,0.5) = (8,4,-0.5).
            Shader.SetGlobalVector("_ViewportBottomLeftCorner", followViewport.position - Vector3.Scale(followViewport.localScale / 2, new Vector3(followViewport.right.x, followViewport.up.y, 1)));
            Shader.SetGlobalTexture("_InteractMap", LightController.instance.snowCamera.targetTexture);
            // The inverse of the sun's transform without scale is a world-to-sun-space matrix for
            // the shaders.
            Shader.SetGlobalMatrix("_MatrixV", Matrix4x4.TRS(LightController.instance.sun.transform.position, LightController.instance.sun.transform.rotation, Vector3.one).inverse);
            return;
        }


        // Direction from the player to the north marker, or to the sun when the fog mode isn't
        // exponential squared; SignedAngle then measures it around world up against this object's
        // local forward.
        Vector3 to = (RenderSettings.fogMode == FogMode.ExponentialSquared ? north.position : RenderSettings.sun.transform.position) - followPlayer.position;
        Vector3 from = transform.localRotation * Vector3.forward;

        float angle = Vector3.SignedAngle(from, to, Vector3.up);

        transform.localRotation *= Quaternion.AngleAxis(angle - transform.localRotation.eulerAngles.y, Vector3.up);

        // Searched every frame; when no LevelManager is loaded, the ambience update and the level
        // data refresh are skipped.
        var levelManager = FindObjectOfType<LevelManager>();

        #region Update Ambience and Reverb Settings
        
        // A scene change is detected by comparing against the scene stored on the current reverb
        // zone; clearing both flags makes UpdateAmbience rewrite every color this frame.
        if (levelManager != null && levelManager.currentGameScene != currReverbZone.scene)
        {
            reverbZoneInitialized = false;
            ambienceInitialized = false;
        }
        
        if (levelManager != null)
            UpdateAmbience();

        #endregion

        #region Refresh Level

        // When the level's name differs from the current scene name, levelData is replaced by the
        // entry matching the scene name. Find gives null if none matches, and UpdateAmbience then
        // uses its fallback colors.
        if (levelManager != null && !levelManager.level.levelName.Equals(levelManager.currentGameScene))
            {
                levelManager.levelData = LevelDataManager.instance.leveldata.Find(x => x.levelName.Equals(levelManager.currentGameScene));
            }

        #endregion

        // The same globals as the edit-mode branch, now written after the ambience and level
        // updates.
        Shader.SetGlobalVector(playerPositionString, followPlayer.position);
        Shader.SetGlobalVector("NorthPos", RenderSettings.fogMode == FogMode.ExponentialSquared ? north.position : RenderSettings.sun.transform.position);
        Shader.SetGlobalVector("NorthPosNotFog", north.position);
        Shader.SetGlobalVector("_AREffectPos_Player", followPlayer.position);
        Shader.SetGlobalVector("_ViewportCenter", followViewport.position);
        Shader.SetGlobalVector("_ViewportBottomLeftCorner", followViewport.position - Vector3.Scale(followViewport.localScale / 2, new Vector3(followViewport.right.x, followViewport.up.y, 1)));
        
        Shader.SetGlobalTexture("_InteractMap", LightController.instance.snowCamera.targetTexture);
        Shader.SetGlobalMatrix("_MatrixV", Matrix4x4.TRS(LightController.instance.sun.transform.position, LightController.instance.sun.transform.rotation, Vector3.one).inverse);
        UpdateDistanceCulling();
    }

    #region Update Ambience and Reverb Zone Methods

    /// <summary>
    /// levelManager is used without a null check, so callers must make sure one is loaded, as
    /// LateUpdate does before calling.
    /// </summary>
    public void UpdateAmbience()
    {
        var levelManager = FindObjectOfType<LevelManager>();

        // Leaving the stored ambience zone clears the flag, so the colors below are written again
        // in the same call.
        if (ambienceInitialized && !currAmbience.InZone(Player.instance?.transform.position))
            ambienceInitialized = false;
        // Colors come from the ambience entry at activeSection, so ambiences needs an entry for
        // every section index; for example, activeSection 2 reads ambiences[2].
        if (!ambienceInitialized && levelManager.levelData != null)
        {
            Shader.SetGlobalColor("SkyColor", levelManager.levelData.ambiences[levelManager.activeSection].backgroundColor);
            Shader.SetGlobalColor("SkyHorizonColor", levelManager.levelData.ambiences[levelManager.activeSection].horizonColor);
            Shader.SetGlobalColor("SkyGroundColor", levelManager.levelData.ambiences[levelManager.activeSection].groundColor);

            Shader.SetGlobalColor("SandColor", levelManager.levelData.ambiences[levelManager.activeSection].sand);
            Shader.SetGlobalColor("GrassColor", levelManager.levelData.ambiences[levelManager.activeSection].grass);

            Shader.SetGlobalColor("RockColor", levelManager.levelData.ambiences[levelManager.activeSection].rock);
            Shader.SetGlobalColor("RockFresnelColor", levelManager.levelData.ambiences[levelManager.activeSection].rockFresnel);
            Shader.SetGlobalColor("SandFresnelColor", levelManager.levelData.ambiences[levelManager.activeSection].sandFresnel);
            Shader.SetGlobalColor("SandShadowColor", levelManager.levelData.ambiences[levelManager.activeSection].sandShadow);

            Shader.SetGlobalColor("YappHsv", levelManager.levelData.ambiences[levelManager.activeSection].yappHSV);

            Shader.SetGlobalColor("AlgaeColorA1", levelManager.levelData.ambiences[levelManager.activeSection].algaeColorA);
            Shader.SetGlobalColor("AlgaeColorA2", levelManager.levelData.ambiences[levelManager.activeSection].algaeColorA);
            Shader.SetGlobalColor("AlgaeColorB1", levelManager.levelData.ambiences[levelManager.activeSection].algaeColorB);
            Shader.SetGlobalColor("AlgaeColorB2", levelManager.levelData.ambiences[levelManager.activeSection].algaeColorB);

            // Set so later frames skip these writes until the zone or scene changes.
            ambienceInitialized = true;
        }
        else if (!ambienceInitialized)
        {
            // Without level data, the sky colors come from the current skybox material and the
            // rest fall back to white. The flag stays false, so this repeats every frame until
            // data appears.
            Shader.SetGlobalColor("SkyColor", RenderSettings.skybox.GetColor(skyColorString));
            Shader.SetGlobalColor("SkyHorizonColor", RenderSettings.skybox.GetColor(horizonColorString));
            Shader.SetGlobalColor("SkyGroundColor", RenderSettings.skybox.GetColor(groundColorString));

            Shader.SetGlobalColor("SandColor", Color.white);
            Shader.SetGlobalColor("GrassColor", Color.white);

            Shader.SetGlobalColor("RockColor", Color.white);
            Shader.SetGlobalColor("RockFresnelColor", Color.white);
            Shader.SetGlobalColor("SandFresnelColor", Color.white);
            Shader.SetGlobalColor("SandShadowColor", Color.white);

            Shader.SetGlobalColor("YappHsv", Color.white);

            Shader.SetGlobalColor("AlgaeColorA1", Color.white);
            Shader.SetGlobalColor("AlgaeColorA2", Color.white);
            Shader.SetGlobalColor("AlgaeColorB1", Color.white);
            Shader.SetGlobalColor("AlgaeColorB2", Color.white);
        }

        // Only the first reverb zone in the level data feeds the grass and tide globals, whatever
        // zone the player is in.
        if (!reverbZoneInitialized && levelManager.levelData != null && levelManager.levelData.reverbZones != null && levelManager.levelData.reverbZones.Count > 0)
        {
            Shader.SetGlobalColor("GrassColorB", levelManager.levelData.reverbZones[0].biome1color);
            Shader.SetGlobalColor("GrassColorBIntensity", levelManager.levelData.reverbZones[0].biome1colorIntensity);
            Shader.SetGlobalColor("GrassCurrentSpeed", levelManager.levelData.reverbZones[0].currentSpeedMult);

            Shader.SetGlobalColor("TideLine", new Vector4(levelManager.levelData.reverbZones[0].tideLineMult, 
                                                          levelManager.levelData.reverbZones[0].tidalRange,
                                                          float.PositiveInfinity, float.NegativeInfinity));

            reverbZoneInitialized = true;
        }
        else if (!reverbZoneInitialized)
        {
            // Fallback with no reverb data; the flag stays false, so these white values are
            // rewritten every frame.
            Shader.SetGlobalColor("GrassColorB", Color.white);
            Shader.SetGlobalColor("GrassColorBIntensity", Color.white);
            Shader.SetGlobalColor("GrassCurrentSpeed", Color.white);

            Shader.SetGlobalColor("TideLine", Color.white);
        }

        // The snow camera, render texture and outside flag are left alone while the game is
        // paused.
        if (!GUIManager.instance.isPaused)
        {
            snowCamera.transform.position = sun.transform.position;
            snowCamera.transform.localPosition = -10000 * Vector3.up;
            // Snow trail particles render only under exponential squared fog.
            snowParticleRenderer.gameObject.SetActive(RenderSettings.fogMode == FogMode.ExponentialSquared);
            Shader.SetGlobalFloat("_AREffectRadius_Player", (float)Screen.height / snowCamera.orthographicSize / snowParticleSprite.sprite.textureRect.width);

            snowCamera.targetTexture.width = Screen.width;
            snowCamera.targetTexture.height = Screen.height;
            // outside_viewport is 1 when the level lies outside and 0 otherwise.
            if (Player.instance != null) 
                Shader.SetGlobalFloat("outside_viewport", levelManager.outside ? 1f : 0f);
            else 
                Shader.SetGlobalFloat("outside_viewport", levelManager.outside ? 1f : 0f);
        }

    }
    #endregion
    
    #region Trigger Falling Event Methods
    
    /// <summary>
    /// Plays a sound when the followed player crosses surfaceHeight, only for levels with
    /// levelIndex of 0 or more. fallen tracks which side the player was on last.
    /// </summary>
    public void Falling()
    {
        var levelManager = FindObjectOfType<LevelManager>();
        //play fx
        if (followPlayer.position.y < surfaceHeight)
        {
            if (!fallen)
                if (levelManager.levelData.levelIndex >= 0)
                {
                    //Do audio things here fall through the ocean
                    if(fallen != true)
                    {
                        EventInstance sound;
                        // In an air pocket the level's own water source event plays; otherwise a
                        // long splash plays and the ocean mesh is shown.
                        if(wasInAirPocket)
                        {
                            sound = RuntimeManager.CreateInstance(levelManager.level.levelMusic.waterSource);
                        }
                        else
                        {
                            sound = RuntimeManager.CreateInstance("event:/SFX/Interactions/Splash_Long");
                            oceanMesh.SetActive(true);
                        }
                        // Started 0.1 seconds later through AudioManager.
                        StartCoroutine(AudioManager.PlaySoundDelayed(sound, 0.1f));
                        
                    }
                }
                    
            // Set even when levelIndex is negative, so later crossings are still tracked
            // correctly.
            fallen = true;
        }
        else if (followPlayer.position.y > surfaceHeight)
        {
            // Emerging: fires once when the player comes back above surfaceHeight after having
            // been below.
            if (fallen)
                if (levelManager.levelData.levelIndex >= 0)
                {
                    //Do audio things here emerge from ocean
                    sfxtest.instance.testwav();
                    
                    EventInstance sound;
                    
                    if (wasInAirPocket)
                    {
                        sound = RuntimeManager.CreateInstance(levelManager.level.levelMusic.waterSource);
                        // The ocean mesh is hidden on emerging only in the air pocket case.
                        oceanMesh.SetActive(false);
                    }
                    else
                    {
                        sound = RuntimeManager.CreateInstance("event:/SFX/Interactions/Splash_Out");
                    }
                    
                    StartCoroutine(AudioManager.PlaySoundDelayed(sound, 0.1f));
                }
            fallen = false;
        }
    }
    #endregion

    #region Update Reverb Zone Methods

    /// <summary>
    /// Applies the stored reverb zone to the first DSP on the BGM bus, only when the flag is set,
    /// the zone's scene matches and the player is inside it.
    /// </summary>
    public void UpdateReverbZone()
    {
        var levelManager = FindObjectOfType<LevelManager>();
        RuntimeManager.GetBus("bus:/BGM").getChannelGroup(out ChannelGroup channel);
        if (reverbZoneInitialized && currReverbZone.scene == levelManager.currentGameScene && currReverbZone.InZone(Player.instance?.transform.position))
        {
            // DSP index 0 on the BGM channel group is treated as the SFX reverb unit whose
            // parameters are set below.
            channel.getDSP(0, out DSP reverb);
            reverb.setBypass(false);
            
            // The zone stores decay in seconds and FMOD's SFX reverb takes milliseconds; for
            // example, 1.5 becomes 1500.
            reverb.setParameterFloat((int)DSP_SFXREVERB.DECAYTIME, currReverbZone.decayTime * 1000);
            
            reverb.setParameterFloat((int)DSP_SFXREVERB.HIGHCUT, currReverbZone.highCut);

            reverb.setParameterFloat((int)DSP_SFXREVERB.HFDECAYRATIO, currReverbZone.decayRatioHigh);

            reverb.setParameterFloat((int)DSP_SFXREVERB.DRYLEVEL, currReverbZone.dryLevel);

            reverb.setParameterFloat((int)DSP_SFXREVERB.WETLEVEL, currReverbZone.wetLevel);

                // Bus volume follows the zone, but only while its reverb is applied.
                RuntimeManager.GetBus("bus:/BGM").setVolume(currReverbZone.volume);
        }
        
        // Recomputed on every call from whether level data exists, whatever happened above.
        reverbZoneInitialized = levelManager.levelData != null;
    }

    #endregion
    //Enables or disables all objects marked with Distance Cull
    public void UpdateDistanceCulling() 
    {
        // Unity's bool conversion is false for destroyed objects, so culled objects that were
        // destroyed drop out before RunCullDistance is called.
        CULLABLE_OBJECTS.RemoveAll(x => !x);
        foreach(var cullable in CULLABLE_OBJECTS) cullable.RunCullDistance();
    }

    /// <summary>
    /// Above water, marks the player as in an air pocket; under water, clears it.
    /// </summary>
    public void SetAirPocket()
    {
        if (!Player.instance.Underwater)
        {
            var levelManager = FindObjectOfType<LevelManager>();
            // On the first air pocket in a level not flagged back, the intro text becomes
            // "EventEndText" and its body is cleared. setFirstTimeAirPocket is static and turned
            // off so this happens once.
            if(setFirstTimeAirPocket && !levelManager.level.back) 
            {
                levelManager.level.text = "EventEndText";
                levelManager.level.body = null;
                GUIManager.instance.areaIntroText.text = levelManager.level.text;
                setFirstTimeAirPocket = false;
            }
            wasInAirPocket = true;
        }
        else
        {
            wasInAirPocket = false;
        }
    }

    public float GetLerpValue()
    {
        return 0f;
    }

    public void SetLerpValue(float x)
    {
    }
    /// <summary>
    /// Loops forever, turning the ocean animator on only while a player exists and is under water.
    /// It is turned off again when the player surfaces or is destroyed.
    /// </summary>
    public IEnumerator JumpThroughWaterRoutine()
    {
        Animator anim = oceanMesh.GetComponent<Animator>();
        while(true)
        {
            anim.enabled = false;
            yield return new WaitUntil(() => Player.instance != null);
            yield return new WaitUntil(() => Player.instance.Underwater);
            anim.enabled = true;
            yield return new WaitUntil(() => Player.instance == null || !Player.instance.Underwater);
        }
    }
}
