/*
 * A pop-up page with one button that switches between Chinese and English. Init subscribes the
 * button and fetches the missions data proxy. Each click flips isCn, shows the matching image and
 * sets the proxy's IsSpeakEnglish flag. Opening the page shows only the button and closing it
 * hides only the button.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalnera.Framework.Managers;
using Jalnera.Game;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;


/// <summary>
/// 中英文设置
/// </summary>
public class EnglishChineseSettingPage : UIPage
{
    public Button btn;
    public Image enImage;
    public Image cnImage;
    private ProxyEnMissions proxyEnMissions;
    /// <summary>
    /// Starts false, so the first click selects Chinese and sets IsSpeakEnglish to false.
    /// </summary>
    private bool isCn = false;
    protected override void Init()
    {
        base.Init();
        this.btn.onClick.AddListener(this.ToggleLanguage);
        this.proxyEnMissions=Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.E_Proxy_EnMissions);
    }
    private void ToggleLanguage()
    {
        isCn = !isCn;
        if (isCn)
        {
            cnImage.gameObject.SetActive(true);
            enImage.gameObject.SetActive(false);
            proxyEnMissions.IsSpeakEnglish = false;
        }
        else
        {
            cnImage.gameObject.SetActive(false);
            enImage.gameObject.SetActive(true);
            proxyEnMissions.IsSpeakEnglish =true;
        }
    }
    protected override void OnClose(object sender=null,IUIEventArg arg=null)
    {
        btn.gameObject.SetActive(false);
    }
    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        btn.gameObject.SetActive(true);
    }

    public override UIShowMode PanelShowMode => UIShowMode.PopUp; //可叠加显示
}
