/*
 * Shows the Chinese or the English object set at Start, following LanguageLocalization.IsChinese,
 * and hides the other. It mutes voices for English and unmutes them for Chinese. The language must
 * already be set, for example by LanguageMgr in Awake.
 */
using UnityEngine;

public class EntranceItemLangMgr : MonoBehaviour
{
	public GameObject[] CNItems;
	public GameObject[] ENGItems;

	void Awake()
	{
		
	}

	void OnDestroy()
	{
		
	}

	void Start ()
	{
		if(LanguageLocalization.IsChinese)
		{
			SetCNItemsState(true);
			SetENGItemsState(false);
			VoiceManager.Instance.ChangeVoiceMuteState(false);
		}
		else
		{
			SetENGItemsState(true);
			SetCNItemsState(false);
			VoiceManager.Instance.ChangeVoiceMuteState(true);
		}
	}

	void SetCNItemsState(bool state)
	{
		for(int i = 0;i < CNItems.Length;i++)
		{
			CNItems[i].SetActive(state);
		}
	}
	void SetENGItemsState(bool state)
	{
		for(int i = 0;i < ENGItems.Length;i++)
		{
			ENGItems[i].SetActive(state);
		}
	}
}
