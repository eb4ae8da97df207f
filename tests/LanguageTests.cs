/*
 * Checks that the first LanguageMgr built fixes the language for the whole run. With English, the
 * CN items are hidden, the ENG items are shown, the voice source is muted and texts are
 * translated. A later scene whose LanguageMgr asks for Chinese still leaves English in place.
 */
using UnityEngine;
using Xunit;
using static Host;

public class LanguageTests : GameTest
{
    [Fact]
    public void TheLanguageIsPickedOnceARunAndShowsItsObjectsAndTexts()
    {
        GameObject cn = null, eng = null;
        Engine.Build(() =>
        {
            Scenes.Singletons();
            Go("LanguageMgr").Add<LanguageMgr>("CurrentLanguage", LanguageMgr.Language.English);
            cn = Go("标题CN");
            // Built inactive, so the later assert that it is active shows the language setup
            // switched it on.
            eng = Go("标题ENG", null, 0, 0, false);
            Go("语言").Add<EntranceItemLangMgr>("CNItems", new[] { cn }, "ENGItems", new[] { eng });
        });
        Engine.Step();

        Assert.True(eng.activeSelf);
        Assert.False(cn.activeSelf);
        Assert.True(VoiceManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal("Dinner Time", LanguageLocalization.GetLanguage("用餐时间"));
        Assert.Equal("Thank you!", LanguageLocalization.GetSubtitle("谢谢"));

        Engine.RegisterScene("关卡选择", () => Go("LanguageMgr").Add<LanguageMgr>("CurrentLanguage", LanguageMgr.Language.Chinese));
        Engine.LoadScene("关卡选择");
        Assert.False(LanguageLocalization.IsChinese);
        Assert.Equal("Dinner Time", LanguageLocalization.GetLanguage("用餐时间"));
    }
}
