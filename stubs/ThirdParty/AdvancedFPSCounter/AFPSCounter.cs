// Third-party stand-in: CodeStage Advanced FPS Counter's AFPSCounter. It measures the frame rate from
// Time.unscaledDeltaTime and the memory from the garbage collector, and can force Application.targetFrameRate.
using System;
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
	public class AFPSCounter : MonoBehaviour
	{
		bool forceFrameRate;
		int forcedFrameRate = -1;

		public CountersData.FPSCounterData fpsCounter = new CountersData.FPSCounterData();
		public CountersData.MemoryCounterData memoryCounter = new CountersData.MemoryCounterData();

		/// <summary>While set, Application.targetFrameRate follows ForcedFrameRate.</summary>
		public bool ForceFrameRate
		{
			get { return forceFrameRate; }
			set
			{
				forceFrameRate = value;
				ApplyFrameRate();
			}
		}

		public int ForcedFrameRate
		{
			get { return forcedFrameRate; }
			set
			{
				forcedFrameRate = value;
				ApplyFrameRate();
			}
		}

		void ApplyFrameRate()
		{
			if (forceFrameRate)
				Application.targetFrameRate = forcedFrameRate;
		}

		void Update()
		{
			fpsCounter.AddFrame(Time.unscaledDeltaTime);
			memoryCounter.Measure();
		}
	}
}

namespace CodeStage.AdvancedFPSCounter.CountersData
{
	/// <summary>Frames per second over the frames counted so far: the average, and the slowest and fastest single frame.</summary>
	public class FPSCounterData
	{
		int frames;
		double seconds;

		public float LastAverageValue { get; private set; }
		public float LastMinimumValue { get; private set; }
		public float LastMaximumValue { get; private set; }

		internal void AddFrame(float deltaTime)
		{
			if (deltaTime <= 0f)
				return;
			float fps = 1f / deltaTime;
			frames++;
			seconds += deltaTime;
			LastAverageValue = (float)(frames / seconds);
			LastMinimumValue = frames == 1 ? fps : Math.Min(LastMinimumValue, fps);
			LastMaximumValue = frames == 1 ? fps : Math.Max(LastMaximumValue, fps);
		}
	}

	/// <summary>The managed heap in megabytes: what the collector has reserved and what is allocated in it.</summary>
	public class MemoryCounterData
	{
		const float Megabyte = 1024f * 1024f;

		public float LastTotalValue { get; private set; }
		public float LastAllocatedValue { get; private set; }

		internal void Measure()
		{
			LastAllocatedValue = GC.GetTotalMemory(false) / Megabyte;
			LastTotalValue = Math.Max(GC.GetGCMemoryInfo().TotalCommittedBytes / Megabyte, LastAllocatedValue);
		}
	}
}
