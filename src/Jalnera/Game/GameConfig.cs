using System;
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A mini-game's settings: its ready notice, music (its own or its theme's), sounds, config
    /// tables, camera depth, scale after start, whether it is a single game, and its test theme.
    /// </summary>
    [Serializable]
    public class GameConfig : IDispose
    {
        public int readyNoticeName = int.MaxValue;
        public string BGMName;
        public bool isUseThemeBGM;
        public GameThemeBGM curThemeBGMName;
        public int testThemeId = (int)EnGameThemeID.Farm;
        public List<AudioClip> sounds;
        public List<int> configs;
        public float cameraZ;
        public bool isScaleAfterInit;
        public Vector3 scaleAfterInit = Vector3.one;
        public bool isSingleGame;

        public void Dispose()
        {
            sounds = null;
            configs = null;
        }
    }
}
