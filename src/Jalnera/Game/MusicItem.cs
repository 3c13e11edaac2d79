/*
 * Binds a row with two volume sliders, music in slot 0 and effect in slot 1, to float properties
 * and change listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Jalnera.Game
{
    public class MusicItem : IItemEntry
    {
        /// <summary>
        /// Setting a slider value through these properties also fires its onValueChanged listeners.
        /// </summary>
        public float MusicValue
        {
            get{ return (m_Items[0] as Slider).value;}
            set { (m_Items[0] as Slider).value = value; }
        }
        public float EffectValue
        {
            get { return (m_Items[1] as Slider).value; }
            set { (m_Items[1] as Slider).value = value; }
        }
        public override float ItemHeight
        {
            get { return RectTran.rect.height; }
        }
        public override float ItemWidth
        {
            get { return RectTran.rect.width; }
        }
        /// <summary>
        /// Listeners accumulate across calls. The slot at index must hold a Slider.
        /// </summary>
        public void SetSliderCallBack(int index, UnityAction<float> action)
        {
            (m_Items[index] as Slider).onValueChanged.AddListener(action);
        }
    }
}
