using System;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The island map: it moves across its islands (m_Islands, m_IslandSpace apart) over m_MoveTime
    /// each, with touch on the islands off while moving; shows the mission's current letter, and
    /// its day or night look.
    /// </summary>
    public class MoveDirector : MonoBehaviour, IDispose
    {
        [SerializeField] List<Collider> m_Islands;
        [SerializeField] float m_IslandSpace = 1000f;
        [SerializeField] float m_MoveTime = 1f;
        [SerializeField] GameObject m_Day;
        [SerializeField] GameObject m_Night;
        [SerializeField] TextMesh m_Letter;

        public int IslandsCount
        {
            get { return m_Islands.Count; }
        }

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public bool IsDaytime
        {
            get { return m_Day.activeSelf; }
            set
            {
                m_Day.SetActive(value);
                m_Night.SetActive(!value);
            }
        }

        public void StartMoving(int offset, Action onArrived)
        {
            SetIslandTouch(false);
            transform.DOMoveX(transform.position.x - offset * m_IslandSpace, m_MoveTime).OnComplete(() => onArrived?.Invoke());
        }

        public void ShowCurrentLetter()
        {
            m_Letter.text = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission).CurrentWord ?? string.Empty;
        }

        public void EnableIslandTouch()
        {
            SetIslandTouch(true);
        }

        /// <summary>
        /// Stops moving and leaves the map.
        /// </summary>
        public void Dispose()
        {
            transform.DOKill();
            IsActive = false;
        }

        private void SetIslandTouch(bool isEnabled)
        {
            foreach (var island in m_Islands)
                island.enabled = isEnabled;
        }
    }
}
