using System;

namespace DraneVio
{
    /// <summary>
    /// A delegate invoked when a work request is processed by the threadpool
    /// </summary>
    /// <param name="state">State of the object the threadpool passed</param>
    /// <param name="requestEnqueueTime">The enqueued time of the work request</param>
    public delegate void WorkRequestDelegate(object state, DateTime requestEnqueueTime);
}
