/*
 * Connects COM connection-point events from two controls, enrollment and verification, to .NET
 * delegates. An event provider wraps the control's IConnectionPointContainer and finds the
 * connection point for its event interface on the first subscription. Each subscription gets a new
 * sink helper that holds only that one delegate; the helper is registered with Advise and kept in
 * a list together with its cookie. The COM source calls the helper's interface methods, and each
 * method forwards to its delegate only if that delegate is set. Unsubscribing unadvises the first
 * helper whose delegate equals the given one. When the last helper goes, the connection point is
 * released, so the next subscription runs Init again.
 */
namespace DPFPCtlXLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    /// <summary>
    /// The enrollment sink object passed to Advise. Each provider add method creates one instance
    /// and sets exactly one of its ten delegate fields. The other nine fields stay null, so the
    /// other nine callbacks do nothing on that instance.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IDPFPEnrollmentControlEvents_SinkHelper : _IDPFPEnrollmentControlEvents
    {
        /// <summary>
        /// Set only by add_OnDelete. remove_OnDelete finds a subscription by comparing this field
        /// with Equals, so helpers where it is null are never matched.
        /// </summary>
        public _IDPFPEnrollmentControlEvents_OnDeleteEventHandler m_OnDeleteDelegate;

        public _IDPFPEnrollmentControlEvents_OnEnrollEventHandler m_OnEnrollDelegate;

        public _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler m_OnFingerTouchDelegate;

        public _IDPFPEnrollmentControlEvents_OnFingerRemoveEventHandler m_OnFingerRemoveDelegate;

        public _IDPFPEnrollmentControlEvents_OnCompleteEventHandler m_OnCompleteDelegate;

        public _IDPFPEnrollmentControlEvents_OnReaderConnectEventHandler m_OnReaderConnectDelegate;

        public _IDPFPEnrollmentControlEvents_OnReaderDisconnectEventHandler m_OnReaderDisconnectDelegate;

        public _IDPFPEnrollmentControlEvents_OnSampleQualityEventHandler m_OnSampleQualityDelegate;

        public _IDPFPEnrollmentControlEvents_OnStartEnrollEventHandler m_OnStartEnrollDelegate;

        public _IDPFPEnrollmentControlEvents_OnCancelEnrollEventHandler m_OnCancelEnrollDelegate;

        /// <summary>
        /// The cookie that IConnectionPoint.Advise returned for this helper. The remove methods
        /// pass it to Unadvise to disconnect exactly this sink. It is 0 until the provider stores
        /// the real cookie right after Advise returns.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Called by the event source through the connection point. It forwards both arguments
        /// unchanged and does nothing on helpers made for a different event.
        /// </summary>
        public void OnDelete(int a, object b)
        {
            if (m_OnDeleteDelegate != null)
                m_OnDeleteDelegate(a, b);
        }

        /// <summary>
        /// The only enrollment callback with three arguments. It has the same null check and passes
        /// a, b and c through in order.
        /// </summary>
        public void OnEnroll(int a, object b, object c)
        {
            if (m_OnEnrollDelegate != null)
                m_OnEnrollDelegate(a, b, c);
        }

        /// <summary>
        /// This callback and the next five take the same string and int pair. Each forwards only if
        /// its own field was set by the matching add method.
        /// </summary>
        public void OnFingerTouch(string a, int b)
        {
            if (m_OnFingerTouchDelegate != null)
                m_OnFingerTouchDelegate(a, b);
        }

        public void OnFingerRemove(string a, int b)
        {
            if (m_OnFingerRemoveDelegate != null)
                m_OnFingerRemoveDelegate(a, b);
        }

        public void OnComplete(string a, int b)
        {
            if (m_OnCompleteDelegate != null)
                m_OnCompleteDelegate(a, b);
        }

        public void OnReaderConnect(string a, int b)
        {
            if (m_OnReaderConnectDelegate != null)
                m_OnReaderConnectDelegate(a, b);
        }

        public void OnReaderDisconnect(string a, int b)
        {
            if (m_OnReaderDisconnectDelegate != null)
                m_OnReaderDisconnectDelegate(a, b);
        }

        /// <summary>
        /// Takes a string and two ints, and forwards all three unchanged when a sample-quality
        /// handler was subscribed.
        /// </summary>
        public void OnSampleQuality(string a, int b, int c)
        {
            if (m_OnSampleQualityDelegate != null)
                m_OnSampleQualityDelegate(a, b, c);
        }

        public void OnStartEnroll(string a, int b)
        {
            if (m_OnStartEnrollDelegate != null)
                m_OnStartEnrollDelegate(a, b);
        }

        /// <summary>
        /// The last callback on the interface. Like the others, it is a no-op on every helper
        /// created for a different event.
        /// </summary>
        public void OnCancelEnroll(string a, int b)
        {
            if (m_OnCancelEnrollDelegate != null)
                m_OnCancelEnrollDelegate(a, b);
        }

        /// <summary>
        /// Internal, so helpers are built only inside this assembly. The explicit nulls and the
        /// zero cookie mean the provider must store the cookie and one delegate after construction.
        /// </summary>
        internal _IDPFPEnrollmentControlEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnDeleteDelegate = null;
            m_OnEnrollDelegate = null;
            m_OnFingerTouchDelegate = null;
            m_OnFingerRemoveDelegate = null;
            m_OnCompleteDelegate = null;
            m_OnReaderConnectDelegate = null;
            m_OnReaderDisconnectDelegate = null;
            m_OnSampleQualityDelegate = null;
            m_OnStartEnrollDelegate = null;
            m_OnCancelEnrollDelegate = null;
        }
    }

    internal sealed partial class _IDPFPEnrollmentControlEvents_EventProvider : _IDPFPEnrollmentControlEvents_Event, IDisposable
    {
        /// <summary>
        /// The parent object seen as a connection-point container. It is set once in the
        /// constructor and read only by Init.
        /// </summary>
        IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Helpers for all ten enrollment events share this one list, so its Count is the total
        /// across every event, not per event. It is null before the first add and again after the
        /// last helper is removed.
        /// </summary>
        ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null until the first add, and null again after teardown. Every add checks it, and Init
        /// sets it and the list together.
        /// </summary>
        IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point for the enrollment event interface and starts an empty helper
        /// list. It runs only from an add method, under the monitor, when the connection point is
        /// null. If FindConnectionPoint throws, neither field is assigned and the caller's lock is
        /// still released by its finally block.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            // A 16-byte interface identifier. It selects which of the container's connection
            // points this provider uses.
            Guid interfaceId = new Guid(new byte[] { 0x88, 0xf8, 0xf8, 0xf4, 0x90, 0xde, 0x67, 0x46, 0x98, 0xcd, 0xeb, 0x3b, 0x4c, 0x8c, 0x0d, 0x1d });
            // The ComTypes signature takes the identifier by ref and hands back the connection
            // point through an out parameter.
            m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call advises a separate COM sink, even for a handler that is already subscribed. So
        /// adding the same handler twice makes it receive each event twice, and it needs two
        /// removes.
        /// </summary>
        public void add_OnDelete(_IDPFPEnrollmentControlEvents_OnDeleteEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            // Locks on the provider instance itself. Every add and remove takes this lock, so
            // Init, the list and the connection point only change while it is held.
            Monitor.Enter(this);
            try
            {
                // Lazy setup: the first subscription, or the first one after everything was
                // removed, rebuilds the connection point and the list.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                // Advise has to succeed before the helper is added to the list. If it throws, the
                // list is unchanged and the finally block releases the lock.
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                // The delegate is stored after Advise returns. A callback that arrives before then
                // finds the field null, and the helper's check skips it.
                item.m_OnDeleteDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Scans the shared list for the first helper whose delete delegate equals eventSink, then
        /// disconnects only that helper. Other events' subscriptions stay connected unless this was
        /// the very last helper.
        /// </summary>
        public void remove_OnDelete(_IDPFPEnrollmentControlEvents_OnDeleteEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                // The list is null when nothing was added or after full teardown. In that case
                // removing is a silent no-op.
                if (m_aEventSinkHelpers != null)
                {
                    // Count is read once, before the scan. The loop breaks right after its only
                    // RemoveAt, so the shortened list is never indexed again.
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Helpers made for other events have this field null and are skipped.
                            // Delegate Equals compares the target and method, so a new delegate
                            // built from the same method and object still matches. Only the first
                            // match is removed.
                            if ((helper.m_OnDeleteDelegate != null) && (helper.m_OnDeleteDelegate.Equals(eventSink)))
                            {
                                // The helper is removed from the list first, and then its cookie
                                // disconnects it from the source.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Tests the count taken before the removal, so the block runs only
                                // when the list has just become empty. Example: subscribe
                                // OnDelete, then OnEnroll, so count is 2. Removing the OnDelete
                                // handler finds it at index 0, unadvises it, and keeps the
                                // connection point because 2 > 1. A later remove_OnEnroll sees
                                // count 1 and tears everything down.
                                if (count <= 1)
                                {
                                    // Releases the runtime wrapper for the connection point.
                                    // Setting both fields to null makes the next add call Init
                                    // again.
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            // If the scan reaches the end without a match, nothing changes, so
                            // removing a handler that was never added does nothing.
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same registration steps as add_OnDelete. It stores the three-argument enroll handler in
        /// a new helper with its own cookie.
        /// </summary>
        public void add_OnEnroll(_IDPFPEnrollmentControlEvents_OnEnrollEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnEnrollDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Works like remove_OnDelete but matches on the enroll delegate. A helper subscribed for a
        /// different event never matches here, even if its delegate wraps the same method.
        /// </summary>
        public void remove_OnEnroll(_IDPFPEnrollmentControlEvents_OnEnrollEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnEnrollDelegate != null) && (helper.m_OnEnrollDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // The count covers every event's helpers, so this teardown happens
                                // only if no subscription of any kind remains.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Registers a finger-touch handler. Because Init runs under the lock, two threads
        /// subscribing at the same moment still end up sharing one connection point.
        /// </summary>
        public void add_OnFingerTouch(_IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnFingerTouchDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first finger-touch subscription equal to eventSink, using the same scan and
        /// teardown rule as the other remove methods.
        /// </summary>
        public void remove_OnFingerTouch(_IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // The null check comes before Equals, so helpers made for other events
                            // never have Equals called on a null field.
                            if ((helper.m_OnFingerTouchDelegate != null) && (helper.m_OnFingerTouchDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Finger-remove subscription. A new helper and cookie are created each time, using the
        /// same Advise-then-store order as the other add methods.
        /// </summary>
        public void add_OnFingerRemove(_IDPFPEnrollmentControlEvents_OnFingerRemoveEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnFingerRemoveDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes a finger-remove handler. If the same handler was added twice, each call
        /// removes one of the two sinks.
        /// </summary>
        public void remove_OnFingerRemove(_IDPFPEnrollmentControlEvents_OnFingerRemoveEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnFingerRemoveDelegate != null) && (helper.m_OnFingerRemoveDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes an enrollment OnComplete handler, which takes a string and an int. This is
        /// separate from the verification provider's OnComplete further down.
        /// </summary>
        public void add_OnComplete(_IDPFPEnrollmentControlEvents_OnCompleteEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnCompleteDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes one enrollment-complete subscription. If no helper matches, the list and the
        /// connection point stay as they were.
        /// </summary>
        public void remove_OnComplete(_IDPFPEnrollmentControlEvents_OnCompleteEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnCompleteDelegate != null) && (helper.m_OnCompleteDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Reader-connect subscription. The lock is held across Advise, so the list always matches
        /// the set of sinks this provider advised.
        /// </summary>
        public void add_OnReaderConnect(_IDPFPEnrollmentControlEvents_OnReaderConnectEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnReaderConnectDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes a reader-connect handler, using the same first-match, single-removal scan
        /// as remove_OnDelete.
        /// </summary>
        public void remove_OnReaderConnect(_IDPFPEnrollmentControlEvents_OnReaderConnectEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnReaderConnectDelegate != null) && (helper.m_OnReaderConnectDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Registers a reader-disconnect handler in its own helper. The helper's other nine
        /// callbacks stay inert.
        /// </summary>
        public void add_OnReaderDisconnect(_IDPFPEnrollmentControlEvents_OnReaderDisconnectEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnReaderDisconnectDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes one reader-disconnect subscription, and tears down the connection point only
        /// when it was the last helper of any event.
        /// </summary>
        public void remove_OnReaderDisconnect(_IDPFPEnrollmentControlEvents_OnReaderDisconnectEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnReaderDisconnectDelegate != null) && (helper.m_OnReaderDisconnectDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes the three-argument sample-quality handler. The argument order is forwarded
        /// unchanged by the helper.
        /// </summary>
        public void add_OnSampleQuality(_IDPFPEnrollmentControlEvents_OnSampleQualityEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnSampleQualityDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first sample-quality subscription equal to eventSink. Duplicates added
        /// earlier stay connected.
        /// </summary>
        public void remove_OnSampleQuality(_IDPFPEnrollmentControlEvents_OnSampleQualityEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnSampleQualityDelegate != null) && (helper.m_OnSampleQualityDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Start-enroll subscription, using the same lazy Init, Advise and list-append sequence as
        /// the other add methods.
        /// </summary>
        public void add_OnStartEnroll(_IDPFPEnrollmentControlEvents_OnStartEnrollEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnStartEnrollDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Unsubscribes a start-enroll handler. If the list is null, for example after every
        /// handler was removed, the call returns at once.
        /// </summary>
        public void remove_OnStartEnroll(_IDPFPEnrollmentControlEvents_OnStartEnrollEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnStartEnrollDelegate != null) && (helper.m_OnStartEnrollDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The last of the ten enrollment add methods. It registers a cancel-enroll handler in a
        /// new sink.
        /// </summary>
        public void add_OnCancelEnroll(_IDPFPEnrollmentControlEvents_OnCancelEnrollEventHandler eventSink)
        {
            _IDPFPEnrollmentControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPEnrollmentControlEvents_SinkHelper();
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnCancelEnrollDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes one cancel-enroll subscription. Unadvise uses the cookie stored when that helper
        /// was added.
        /// </summary>
        public void remove_OnCancelEnroll(_IDPFPEnrollmentControlEvents_OnCancelEnrollEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPEnrollmentControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPEnrollmentControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if ((helper.m_OnCancelEnrollDelegate != null) && (helper.m_OnCancelEnrollDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if objParent is not a connection-point container.
        /// No COM connection is made until the first add.
        /// </summary>
        public _IDPFPEnrollmentControlEvents_EventProvider(object objParent)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)objParent;
        }

        /// <summary>
        /// Calls Finalize directly, then tells the garbage collector not to run the finalizer again
        /// for this object.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The verification sink, with a single callback. A helper without a delegate ignores
    /// OnComplete.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IDPFPVerificationControlEvents_SinkHelper : _IDPFPVerificationControlEvents
    {
        /// <summary>
        /// Set by the verification provider's add_OnComplete, and compared with Equals in its
        /// remove_OnComplete.
        /// </summary>
        public _IDPFPVerificationControlEvents_OnCompleteEventHandler m_OnCompleteDelegate;

        /// <summary>
        /// The cookie from Advise for this helper. It stays 0 until the provider stores the real
        /// value.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Forwards both object arguments unchanged to the subscribed handler.
        /// </summary>
        public void OnComplete(object a, object b)
        {
            if (m_OnCompleteDelegate != null)
                m_OnCompleteDelegate(a, b);
        }

        /// <summary>
        /// Internal constructor: the cookie starts at 0 and there is no delegate until the provider
        /// stores one after Advise.
        /// </summary>
        internal _IDPFPVerificationControlEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnCompleteDelegate = null;
        }
    }

    internal sealed partial class _IDPFPVerificationControlEvents_EventProvider : _IDPFPVerificationControlEvents_Event, IDisposable
    {
        /// <summary>
        /// The parent control as a connection-point container. It is read only by Init.
        /// </summary>
        IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds one helper for each verification subscription. It is null before the first add and
        /// after the last remove.
        /// </summary>
        ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null until the first add and after teardown. It is reset together with the list.
        /// </summary>
        IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Same lazy setup as the enrollment provider, but it asks for the verification event
        /// interface's connection point.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            // A different 16-byte interface identifier, which selects the verification connection
            // point on the parent.
            Guid interfaceId = new Guid(new byte[] { 0x5f, 0xf3, 0xd5, 0x0e, 0x45, 0x4e, 0x21, 0x4a, 0xa5, 0xb1, 0x0f, 0x30, 0xeb, 0xc6, 0x6c, 0x04 });
            m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call advises a new helper, so duplicate handlers each get their own cookie and each
        /// receive every event.
        /// </summary>
        public void add_OnComplete(_IDPFPVerificationControlEvents_OnCompleteEventHandler eventSink)
        {
            _IDPFPVerificationControlEvents_SinkHelper item = null;
            int cookie;
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                item = new _IDPFPVerificationControlEvents_SinkHelper();
                // The helper joins the list only after Advise succeeds. If Advise throws, the
                // finally block releases the lock and the list is unchanged.
                m_ConnectionPoint.Advise(item, out cookie);
                item.m_dwCookie = cookie;
                item.m_OnCompleteDelegate = eventSink;
                m_aEventSinkHelpers.Add(item);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the first helper whose delegate equals eventSink, unadvises it, and releases the
        /// connection point if it was the only helper left.
        /// </summary>
        public void remove_OnComplete(_IDPFPVerificationControlEvents_OnCompleteEventHandler eventSink)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;

                    int index = 0;
                    if (0 < count)
                    {
                        _IDPFPVerificationControlEvents_SinkHelper helper;
                        do
                        {
                            helper = (_IDPFPVerificationControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Every helper here is created by add_OnComplete, so the null check
                            // passes for all of them. Equals decides the match.
                            if ((helper.m_OnCompleteDelegate != null) && (helper.m_OnCompleteDelegate.Equals(eventSink)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // This provider has only one event, so count 1 here means the last
                                // verification subscription was just removed.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                        }
                        while (index < count);
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Stores the parent as a connection-point container. The cast throws if objParent does not
        /// implement that interface.
        /// </summary>
        public _IDPFPVerificationControlEvents_EventProvider(object objParent)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)objParent;
        }

        /// <summary>
        /// Calls Finalize directly and then suppresses the garbage collector's own finalizer call.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// A two-value status: success is 0 and failure is 1.
    /// </summary>
    public enum DPFPEventHandlerStatusEnum
    {
        EventHandlerStatusSuccess = 0,
        EventHandlerStatusFailure = 1
    }
}
