/*
 * Abstract media stream that reports width, height, bandwidth and URL and lists its chunks and
 * child streams. Each list comes in a GetAll form and a plain form, and subclasses decide how the
 * two differ.
 */
using System.Collections.Generic;

namespace RenderHeads.Media.AVProVideo
{
	public abstract class Stream
	{
		public struct Chunk
		{
			public string name;
		}

		public abstract int Width { get; }
		public abstract int Height { get; }
		public abstract int Bandwidth { get; }
		public abstract string URL { get; }
		public abstract List<Chunk> GetAllChunks();
		public abstract List<Chunk> GetChunks();
		public abstract List<Stream> GetAllStreams();
		public abstract List<Stream> GetStreams();
	}
}
