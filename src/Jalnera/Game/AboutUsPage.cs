/*
 * Builds a scrolling About page by cloning one Image per background sprite from a template under
 * m_Content. Each clone is sized to its sprite, and the clones are stacked top to bottom with no
 * gaps. The content rect is then resized to their combined height. A QR code sprite is generated
 * at runtime and attached to the last image. AboutUsArg is the pooled request used to open this
 * page: Create takes an instance from the object pool and Clean returns it.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;
namespace Jalnera.Game
{
    public class AboutUsPage : UIPage
    {
        [SerializeField] Sprite[] m_BgSprites;
        [SerializeField] Image m_QRCodeImage;
        [SerializeField] RectTransform m_Content;
        [SerializeField] Image m_BgTemplate;
        protected override void Init()
        {
            base.Init();
            // The images are created in one pass and positioned in a second pass, because
            // SetNativeSize must run before any rect height can be read.
            Image[] images = new Image[m_BgSprites.Length];
            for(int i = 0; i < m_BgSprites.Length;i++)
            {
                images[i] = Object.Instantiate(m_BgTemplate);
                images[i].transform.SetParent(m_Content);
                images[i].transform.localScale = Vector3.one;
                images[i].sprite = m_BgSprites[i];
                images[i].SetNativeSize();
            }
            // Stacking runs downward from the top edge, so the first centre sits half its height
            // below zero. With heights 400 and 600, the first centre is at -200 and the second at
            // -200-(300+200) = -700. After the loop the last half height brings posY to -1000, so
            // the content height equals the sum of all heights. At least one sprite is required,
            // because images[0] is read.
            float posY = -((RectTransform)images[0].transform).rect.height /2f;
            for ( int i = 0; i < images.Length;i++)
            {
                RectTransform tmpRect = images[i].transform as RectTransform;
                tmpRect.anchoredPosition = new Vector2(0f, posY);
                if (i+1 < images.Length)
                {   
                    posY -= ((RectTransform)images[i + 1].transform).rect.height / 2f + tmpRect.rect.height / 2f ;        
                }
            }
            // The loop stops at the last image's centre, so its bottom half is added here before
            // the content height is set to -posY.
            posY -= ((RectTransform)images[images.Length - 1].transform).rect.height / 2f ;
            m_Content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, -posY);

            // Parenting the QR image to the last background makes its fixed anchored position
            // relative to that image, so it stays in place on the last panel.
            m_QRCodeImage.transform.SetParent(images[images.Length - 1].transform);
            (m_QRCodeImage.transform as RectTransform).anchoredPosition = new Vector2(-250f, 349f);
            // The QR texture is encoded in black from a fixed string, and the sprite reads a 256
            // by 256 region from the texture's origin.
            m_QRCodeImage.sprite = Sprite.Create(QRcodeUtil.EncodeToQRcode("https://profile.example/home", Color.black),
             new Rect(Vector2.zero, Vector2.one * 256f), Vector2.zero);
        }
    }
    public class AboutUsArg : IUIEventArg, Jalnera.Framework.Interfaces.IPoolItem
    {
        public static AboutUsArg Create()
        {
            return Jalnera.Framework.ObjectPool.Pooling<AboutUsArg>.From();
        }
        public  void Clean()
        {
            Jalnera.Framework.ObjectPool.Pooling<AboutUsArg>.To(this);
        }
        /// <summary>
        /// Revert clears the per-use fields so that an instance reused from the pool does not keep
        /// a previous name override or load callback.
        /// </summary>
        public void Revert()
        {
            UINameOverride = string.Empty;
            LoadedCallBack = null;
        }
        public string UINameOverride{get;set;}
        /// <summary>
        /// The setters are empty, so the page name and asset bundle name stay fixed whatever a
        /// caller assigns.
        /// </summary>
        public string UIName { get { return "AboutUsPage"; }set{} }
        public string UIABName { get { return Consts.GetUIABName("ui_about_us_page"); }set{} }
        public System.Action<Jalnera.Framework.Interfaces.INotice> LoadedCallBack { get;set; }
    }
}
