/*
 * Serializable entry pairing a type ID string and a scene type with the component that plays that
 * type.
 */
using System;
using DG.Tweening;
using Game.Components.TenonGameFacade.VideoGame2;
using Game.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	[Serializable]
	public class VideoGame2Type
	{
		public string TypeID;

		public VideoGame2SceneType sceneType;

		public VideoGameTypeComponent videoGameTypeComponent;
	}
}
