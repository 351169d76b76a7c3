using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Game Data/FontLanguageList")]
public class FontLanguageList : ScriptableObject
{
    /// <summary>
    /// Label/path to load when using English, French, Italian, German or Spanish.
    /// </summary>
    public string efigsp_ResourcesLocation;

    /// <summary>
    /// Label/path to load when using Russian.
    /// </summary>
    public string russian_ResourcesLocation;

    /// <summary>
    /// Label/path to load when using Japanese.
    /// </summary>
    public string japanese_ResourcesLocation;

    /// <summary>
    /// Label/path to load when using Korean.
    /// </summary>
    public string korean_ResourcesLocation;

    /// <summary>
    /// Label/path to load when using Chinese S.
    /// </summary>
    public string chineseS_ResourcesLocation;

    /// <summary>
    /// Label/path to load when using Chinese T.
    /// </summary>
    public string chineseT_ResourcesLocation;

    /// <summary>
    /// Null means no language has been loaded yet.
    /// </summary>
    private LocalizedText.Language? _currentlyLoadedLanguage;
    private FontFamily _currentlyLoadedLanguageFontFamily;
    private FontFamily _efigsp_cached;
    private bool _has_efigsp_beencached;
    private string _previouslyUsedResourceLocation;
    private string _previousFontAssetName;

    /// <summary>
    /// What language the game currently has loaded.<br/>
    /// Player's currently selected language is in Settings script. 
    /// </summary>
    public LocalizedText.Language? currentlyLoadedLanguage
    {
        get => _currentlyLoadedLanguage;
        set
        {
            _currentlyLoadedLanguage = value;
            // Assigning null leaves the previous font family in place.
            if (_currentlyLoadedLanguage != null)
                currentlyLoadedLanguageFontFamily = GetFontFamily((LocalizedText.Language)_currentlyLoadedLanguage);
        }
    }

    /// <summary>
    /// Cached variable of what is stored in the CurrentlyLoadedLanguage, but it has already
    /// retrieved the FontFamilty object from the FontLanguageList.
    /// </summary>
    public FontFamily currentlyLoadedLanguageFontFamily
    {
        get => _currentlyLoadedLanguageFontFamily;
        set => _currentlyLoadedLanguageFontFamily = value;
    }

    /// <summary>
    /// All the data loaded from asset bundles are cached here for English/French/etc.
    /// </summary>
    public FontFamily efigsp_cached
    {
        get => _efigsp_cached;
        set => _efigsp_cached = value;
    }

    /// <summary>
    /// Is the Asset bundle for English/French/etc loaded in already?
    /// </summary>
    public bool has_efigsp_beencached
    {
        get => _has_efigsp_beencached;
        set => _has_efigsp_beencached = value;
    }
    
    /// <summary>
    /// The string from whatever the user's language is that's being used.
    /// </summary>
    public string previouslyUsedResourceLocation
    {
        get => _previouslyUsedResourceLocation;
        set => _previouslyUsedResourceLocation = value;
    }

    /// <summary>
    /// The name of the fontFamily.
    /// </summary>
    public string previousFontAssetName
    {
        get => _previousFontAssetName;
        set => _previousFontAssetName = value;
    }
    
    /// <summary>
    /// Returns which FontFamily object corresponds to the given Language.
    /// </summary>
    /// <param name="lang">The Language requested.</param>
    public FontFamily GetFontFamily(LocalizedText.Language lang) {
        // Languages without a case keep the empty location and get null.
        string requestedResourceLocation = "";
        bool isEFIGSP = false;

        switch (lang)
        {
            case LocalizedText.Language.Russian:
                requestedResourceLocation = russian_ResourcesLocation;
                break;
            case LocalizedText.Language.Japanese:
                requestedResourceLocation = japanese_ResourcesLocation;
                break;
            case LocalizedText.Language.Korean:
                requestedResourceLocation = korean_ResourcesLocation;
                break;
            case LocalizedText.Language.ChineseSimp:
                requestedResourceLocation = chineseS_ResourcesLocation;
                break;
            case LocalizedText.Language.ChineseTrad:
                requestedResourceLocation = chineseT_ResourcesLocation;
                break;
            case LocalizedText.Language.English:
            case LocalizedText.Language.French:
            case LocalizedText.Language.Italian:
            case LocalizedText.Language.German:
            case LocalizedText.Language.Spanish:
                requestedResourceLocation = efigsp_ResourcesLocation;
                isEFIGSP = true;
                break;
        }

        if(isEFIGSP)
        {
            // Loaded from Resources on every EFIGSP request, which refreshes the cache even if it
            // is already filled.
            efigsp_cached = Resources.Load<FontFamily>(efigsp_ResourcesLocation);
            has_efigsp_beencached = true;
            return efigsp_cached;
        }
        if(requestedResourceLocation == "" || requestedResourceLocation == null)
            return null;
        // Other languages are not cached, so each call loads again. Resources.Load returns null if
        // nothing is at the path.
        FontFamily output = Resources.Load<FontFamily>(requestedResourceLocation);
        return output;
    }

    /// <summary>
    /// Retrieve the EFIGSP font regardless of the current language, loading only the font if it has not been cached yet.
    /// </summary>
    public FontFamily GetIgnoredLocalizedFont()
    {
        // Checks the flag rather than the value, so a null result from the first load is returned
        // from then on.
        if (has_efigsp_beencached)
            return efigsp_cached;

        // The flag is held true only around this load and is then cleared again.
        LocalizationManager.instance.loadFontOnly = true;
        FontFamily output = Resources.Load<FontFamily>(efigsp_ResourcesLocation);

        efigsp_cached = output;
        has_efigsp_beencached = true;

        LocalizationManager.instance.loadFontOnly = false;

        return output;
    }
    
    public IEnumerator DelayedUnloadResources(FontFamily toUnload, string newFontFamilyName)
    {
        // This is the delay in seconds before names are compared. A newer font asset name means
        // this unload was superseded.
        yield return new WaitForSeconds(5f);

        // Detect if we already migrated the fontAsset to something else
        if (previousFontAssetName != newFontFamilyName)
            yield break;
    }
}
