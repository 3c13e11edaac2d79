/*
 * Serializable group of scene objects and sprite renderers that VideoGameTypeComponent reads
 * through its shortcut properties.
 */
using System;
using UnityEngine;

namespace Jalnera.Game
{
	[Serializable]
	public class VideoGame2ResList
	{
		public GameObject mainBody;

		public GameObject sceneBg;

		public SpriteRenderer letterPic;

		public SpriteRenderer wordPic;

		public SpriteRenderer wordNamePic;

		public SpriteRenderer wordPic1;

		public SpriteRenderer wordPic2;

		public SpriteRenderer wordPic3;
	}
}
