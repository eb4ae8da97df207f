/*
 * Scene component that picks the app language once per run. The static flag lets only the first
 * Awake across all scenes call SetLanguage, so CurrentLanguage on later instances has no effect.
 * English also loads subtitles; Chinese does not.
 */
using UnityEngine;

public class LanguageMgr : MonoBehaviour {
	public enum Language
	{
		Chinese = 0,
		English
	}

	public Language CurrentLanguage;
    static bool _isFirstTimeSetLanguage = true;
    void Awake()
	{
        if (_isFirstTimeSetLanguage)
        {
            switch (CurrentLanguage)
            {
                case Language.Chinese:
                    LanguageLocalization.SetLanguage(Language.Chinese.ToString());
                    break;
                case Language.English:
                    LanguageLocalization.SetLanguage(Language.English.ToString(),true);
                    break;
                default:
                    break;
            }
            _isFirstTimeSetLanguage = false;
        }
	}

	void OnDestroy()
	{
	}

	void Start ()
	{

	}

	void Update ()
	{

	}
}
