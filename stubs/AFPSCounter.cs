// Stand-in for CodeStage's Advanced FPS Counter: frames a second over unscaled time, and memory
// read from the .NET runtime.
using System;
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public class AFPSCounter : MonoBehaviour
    {
        public static AFPSCounter Instance { get; private set; }

        public FPSCounterData fpsCounter = new FPSCounterData();
        public MemoryCounterData memoryCounter = new MemoryCounterData();

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            fpsCounter.Count(Time.unscaledDeltaTime);
            memoryCounter.Read();
        }
    }

    public class FPSCounterData
    {
        public float UpdateInterval = 0.5f;
        public int LastValue { get; private set; }
        public int LastAverageValue { get; private set; }

        int _frames, _intervals;
        float _elapsed, _sum;

        internal void Count(float deltaTime)
        {
            _frames++;
            _elapsed += deltaTime;
            if (_elapsed < UpdateInterval) return;
            LastValue = (int)Math.Round(_frames / _elapsed);
            _sum += LastValue;
            _intervals++;
            LastAverageValue = (int)Math.Round(_sum / _intervals);
            _frames = 0;
            _elapsed = 0;
        }
    }

    public class MemoryCounterData
    {
        const long MB = 1024 * 1024;

        public bool Precise;
        public bool Allocated;
        public bool MonoUsage;
        public long LastAllocatedValue { get; private set; }
        public long LastMonoValue { get; private set; }
        public long LastTotalValue { get; private set; }

        internal void Read()
        {
            long total = Environment.WorkingSet, managed = Math.Min(GC.GetTotalMemory(Precise), total);
            // LastTotalValue comes from the process working set here, not from the reserved memory
            // that Unity's profiler gives the library.
            LastTotalValue = total / MB;
            LastMonoValue = MonoUsage ? managed / MB : 0;
            LastAllocatedValue = Allocated ? Math.Max(0, total - Math.Max(managed, GC.GetGCMemoryInfo().TotalCommittedBytes)) / MB : 0;
        }
    }
}
