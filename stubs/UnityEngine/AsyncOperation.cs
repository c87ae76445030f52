// Stand-in for Unity's UnityEngine.AsyncOperation and its requests (ResourceRequest, AssetBundleRequest...): progress and completion that coroutines can wait on.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        float progressValue;

        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// Handlers added after the operation has completed never run in this stub, whereas Unity
        /// calls such late handlers at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void SetProgress(float p) { progressValue = p; }
        internal void Complete()
        {
            if (done) return;
            done = true;
            progressValue = 1f;
            completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object assetValue;
        public Object asset { get { return assetValue; } }
    }
}
