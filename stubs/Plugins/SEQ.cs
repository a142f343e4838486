// Stand-in for the note sequencer plugin SEQ (native chart reader and clock). It reads a chart in a
// small plain text format of its own into unmanaged structs, which IngameLoadingScene reads through
// pointers (SeqContext.Info, GetTempo, GetEvent).
//
// Chart format: UTF-8 text, one statement a line, fields split by blanks, '#' starts a comment.
//   type <n>                     chart type: 113 uses channels 0..12, 107 the even ones, any other 0, 4, 8, 12
//   resolution <ticks>           ticks per beat (default 480)
//   tempo <tick> <bpm>           tempo from that tick on (default 120 from tick 0)
//   note <tick> <channel>        a tap note
//   long <tick> <channel> <len>  a note held for len ticks: a start and an end event, each naming
//                                the other's index in `pair`
// Events are sorted by tick (notes on one tick keep their order); times are in milliseconds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace SEQ
{
	[StructLayout(LayoutKind.Sequential)]
	public struct SeqInfo
	{
		public int type;
		public int resolution;
		public int tempoCount;
		public int eventCount;
		/// <summary>Time of the last event.</summary>
		public double lengthMs;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SeqTempo
	{
		public int tick;
		public double bpm;
		public double timeMs;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SeqEvent
	{
		public const int KindTap = 0;
		public const int KindLongStart = 1;
		public const int KindLongEnd = 2;

		public int tick;
		public double timeMs;
		public int channel;
		public int kind;
		/// <summary>Index of the other end of a long note; -1 for a tap.</summary>
		public int pair;
	}

#pragma warning disable CS8981 // the plugin's own lower-case name
	public static class seq
	{
		/// <summary>Milliseconds of the platform's monotonic clock.</summary>
		public static long seq_platform_time_ms()
		{
			return Environment.TickCount64;
		}
	}
#pragma warning restore CS8981

	public unsafe sealed class SeqContext : IDisposable
	{
		SeqInfo* info;
		SeqTempo* tempos;
		SeqEvent* events;

		public bool IsOpened { get { return info != null; } }

		public SeqInfo* Info
		{
			get
			{
				Check();
				return info;
			}
		}

		public SeqTempo* GetTempo(int index)
		{
			Check();
			if (index < 0 || index >= info->tempoCount)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return tempos + index;
		}

		public SeqEvent* GetEvent(int index)
		{
			Check();
			if (index < 0 || index >= info->eventCount)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return events + index;
		}

		void Check()
		{
			if (info == null)
			{
				throw new InvalidOperationException("SeqContext is not opened");
			}
		}

		/// <summary>Reads a chart from a file:// address or a plain path.</summary>
		public void OpenFromUri(string uri)
		{
			Uri u;
			string path = (Uri.TryCreate(uri, UriKind.Absolute, out u) && u.IsFile) ? u.LocalPath : uri;
			Parse(File.ReadAllLines(path), path);
		}

		struct Pending
		{
			public int tick, channel, kind, partner, order;
		}

		void Parse(string[] lines, string name)
		{
			int type = 0, resolution = 480;
			var tempoList = new List<SeqTempo>();
			var notes = new List<Pending>();
			for (int n = 0; n < lines.Length; ++n)
			{
				string line = lines[n];
				int hash = line.IndexOf('#');
				if (hash >= 0)
				{
					line = line.Substring(0, hash);
				}
				string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length == 0)
				{
					continue;
				}
				try
				{
					switch (f[0])
					{
						case "type": type = Int(f, 1, 2); break;
						case "resolution": resolution = Int(f, 1, 2); break;
						case "tempo":
							Arity(f, 3);
							tempoList.Add(new SeqTempo { tick = Int(f, 1, 3), bpm = double.Parse(f[2], CultureInfo.InvariantCulture) });
							break;
						case "note":
							notes.Add(new Pending { tick = Int(f, 1, 3), channel = Int(f, 2, 3), kind = SeqEvent.KindTap, partner = -1, order = notes.Count });
							break;
						case "long":
							{
								int tick = Int(f, 1, 4), channel = Int(f, 2, 4), len = Int(f, 3, 4);
								if (len <= 0)
								{
									throw new FormatException("length must be positive");
								}
								notes.Add(new Pending { tick = tick, channel = channel, kind = SeqEvent.KindLongStart, partner = notes.Count + 1, order = notes.Count });
								notes.Add(new Pending { tick = tick + len, channel = channel, kind = SeqEvent.KindLongEnd, partner = notes.Count - 1, order = notes.Count });
							}
							break;
						default: throw new FormatException("unknown statement '" + f[0] + "'");
					}
				}
				catch (Exception e) when (e is FormatException || e is OverflowException)
				{
					throw new FormatException(string.Format("{0}:{1}: {2}", name, n + 1, e.Message));
				}
			}
			if (resolution <= 0)
			{
				throw new FormatException(name + ": resolution must be positive");
			}
			tempoList.Sort((a, b) => a.tick.CompareTo(b.tick));
			if (tempoList.Count == 0 || tempoList[0].tick > 0)
			{
				tempoList.Insert(0, new SeqTempo { tick = 0, bpm = 120 });
			}
			for (int i = 0; i < tempoList.Count; ++i)
			{
				if (tempoList[i].bpm <= 0)
				{
					throw new FormatException(name + ": tempo must be positive");
				}
				SeqTempo t = tempoList[i];
				t.timeMs = (i == 0) ? 0 : TimeOf(tempoList[i - 1], t.tick, resolution);
				tempoList[i] = t;
			}

			notes.Sort((a, b) => a.tick != b.tick ? a.tick.CompareTo(b.tick) : a.order.CompareTo(b.order));
			var indexOfOrder = new int[notes.Count];
			for (int i = 0; i < notes.Count; ++i)
			{
				indexOfOrder[notes[i].order] = i;
			}

			Close();
			info = (SeqInfo*)Marshal.AllocHGlobal(sizeof(SeqInfo));
			tempos = (SeqTempo*)Marshal.AllocHGlobal(sizeof(SeqTempo) * tempoList.Count);
			events = (SeqEvent*)Marshal.AllocHGlobal(sizeof(SeqEvent) * Math.Max(1, notes.Count));
			for (int i = 0; i < tempoList.Count; ++i)
			{
				tempos[i] = tempoList[i];
			}
			double last = 0;
			for (int i = 0, ti = 0; i < notes.Count; ++i)
			{
				Pending p = notes[i];
				while (ti + 1 < tempoList.Count && tempoList[ti + 1].tick <= p.tick)
				{
					++ti;
				}
				double ms = TimeOf(tempoList[ti], p.tick, resolution);
				events[i] = new SeqEvent { tick = p.tick, timeMs = ms, channel = p.channel, kind = p.kind, pair = p.partner < 0 ? -1 : indexOfOrder[p.partner] };
				last = Math.Max(last, ms);
			}
			*info = new SeqInfo { type = type, resolution = resolution, tempoCount = tempoList.Count, eventCount = notes.Count, lengthMs = last };
		}

		static double TimeOf(SeqTempo t, int tick, int resolution)
		{
			return t.timeMs + (tick - t.tick) * 60000.0 / (t.bpm * resolution);
		}

		static void Arity(string[] f, int count)
		{
			if (f.Length != count)
			{
				throw new FormatException("'" + f[0] + "' takes " + (count - 1) + " values");
			}
		}

		static int Int(string[] f, int i, int count)
		{
			Arity(f, count);
			return int.Parse(f[i], NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public void Close()
		{
			if (info != null)
			{
				Marshal.FreeHGlobal((IntPtr)info);
				Marshal.FreeHGlobal((IntPtr)tempos);
				Marshal.FreeHGlobal((IntPtr)events);
				info = null;
				tempos = null;
				events = null;
			}
		}

		public void Dispose()
		{
			Close();
			GC.SuppressFinalize(this);
		}

		~SeqContext()
		{
			Close();
		}
	}

	/// <summary>The player side: opened on a read context, from an event index, with a queue size (checked; nothing is queued).</summary>
	public sealed class SeqSequencer
	{
		public unsafe void Open(SeqContext context, int startEvent, int queueSize)
		{
			if (context == null || !context.IsOpened)
			{
				throw new InvalidOperationException("SeqSequencer needs an opened SeqContext");
			}
			if (startEvent < 0 || startEvent > context.Info->eventCount || queueSize <= 0)
			{
				throw new ArgumentOutOfRangeException("startEvent");
			}
		}
	}
}
