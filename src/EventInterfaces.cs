/*
 * Declares the COM contracts for the fingerprint controls' events and the provider side that turns
 * .NET event subscriptions into connection point sinks. Each outgoing dispatch interface lists the
 * methods a control calls on an advised sink, and a delegate with the same parameters exists for
 * each method. Each _Event interface exposes those delegates as events, and its ComEventInterface
 * attribute names the provider class. The provider implements every event explicitly, passing add
 * and remove on to its add_ and remove_ methods. Its Finalize method unadvises each sink still
 * registered and then releases the connection point.
 */
namespace DPFPCtlXLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    /// <summary>
    /// Outgoing interface of the enrollment control. Its GUID is the interface ID that the
    /// enrollment provider's Init asks the control for.
    /// </summary>
    [ComImport, Guid("F4F8F888-DE90-4667-98CD-EB3B4C8C0D1D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDPFPEnrollmentControlEvents
    {
        /// <summary>
        /// Parameter types and order match the delegate of the same event name below; the tests
        /// check that each argument reaches the handler unchanged.
        /// </summary>
        void OnDelete(int a, object b);

        void OnEnroll(int a, object b, object c);

        void OnFingerTouch(string a, int b);

        void OnFingerRemove(string a, int b);

        void OnComplete(string a, int b);

        void OnReaderConnect(string a, int b);

        void OnReaderDisconnect(string a, int b);

        void OnSampleQuality(string a, int b, int c);

        void OnStartEnroll(string a, int b);

        void OnCancelEnroll(string a, int b);
    }

    /// <summary>
    /// Outgoing interface of the verification control. Its GUID is the interface ID that the
    /// verification provider's Init asks the control for.
    /// </summary>
    [ComImport, Guid("0ED5F35F-4E45-4A21-A5B1-0F30EBC66C04"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDPFPVerificationControlEvents
    {
        /// <summary>
        /// Both arguments are plain objects, handed on to the handler as received, which the tests
        /// check by reference identity.
        /// </summary>
        void OnComplete(object a, object b);
    }

    /// <summary>
    /// One delegate per outgoing method, named after the interface and method; the _Event
    /// interfaces use these as their event types.
    /// </summary>
    public delegate void _IDPFPEnrollmentControlEvents_OnDeleteEventHandler(int a, object b);

    public delegate void _IDPFPEnrollmentControlEvents_OnEnrollEventHandler(int a, object b, object c);

    public delegate void _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler(string a, int b);

    public delegate void _IDPFPEnrollmentControlEvents_OnFingerRemoveEventHandler(string a, int b);

    public delegate void _IDPFPEnrollmentControlEvents_OnCompleteEventHandler(string a, int b);

    public delegate void _IDPFPEnrollmentControlEvents_OnReaderConnectEventHandler(string a, int b);

    public delegate void _IDPFPEnrollmentControlEvents_OnReaderDisconnectEventHandler(string a, int b);

    public delegate void _IDPFPEnrollmentControlEvents_OnSampleQualityEventHandler(string a, int b, int c);

    public delegate void _IDPFPEnrollmentControlEvents_OnStartEnrollEventHandler(string a, int b);

    public delegate void _IDPFPEnrollmentControlEvents_OnCancelEnrollEventHandler(string a, int b);

    public delegate void _IDPFPVerificationControlEvents_OnCompleteEventHandler(object a, object b);

    /// <summary>
    /// The enrollment control's events as a caller subscribes to them. The runtime creates the
    /// provider named here for a control, and each add or remove goes through that provider.
    /// </summary>
    [ComEventInterface(typeof(_IDPFPEnrollmentControlEvents), typeof(_IDPFPEnrollmentControlEvents_EventProvider))]
    public interface _IDPFPEnrollmentControlEvents_Event
    {
        /// <summary>
        /// An add on any of these events advises one new sink on the control's connection point and
        /// a remove unadvises it, so two adds of the same delegate leave two sinks.
        /// </summary>
        event _IDPFPEnrollmentControlEvents_OnDeleteEventHandler OnDelete;

        event _IDPFPEnrollmentControlEvents_OnEnrollEventHandler OnEnroll;

        event _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler OnFingerTouch;

        event _IDPFPEnrollmentControlEvents_OnFingerRemoveEventHandler OnFingerRemove;

        event _IDPFPEnrollmentControlEvents_OnCompleteEventHandler OnComplete;

        event _IDPFPEnrollmentControlEvents_OnReaderConnectEventHandler OnReaderConnect;

        event _IDPFPEnrollmentControlEvents_OnReaderDisconnectEventHandler OnReaderDisconnect;

        event _IDPFPEnrollmentControlEvents_OnSampleQualityEventHandler OnSampleQuality;

        event _IDPFPEnrollmentControlEvents_OnStartEnrollEventHandler OnStartEnroll;

        event _IDPFPEnrollmentControlEvents_OnCancelEnrollEventHandler OnCancelEnroll;
    }

    /// <summary>
    /// The verification control's event as a caller subscribes to it, through the provider named
    /// here.
    /// </summary>
    [ComEventInterface(typeof(_IDPFPVerificationControlEvents), typeof(_IDPFPVerificationControlEvents_EventProvider))]
    public interface _IDPFPVerificationControlEvents_Event
    {
        /// <summary>
        /// Adding a handler advises a sink on the verification control's connection point, and
        /// removing it unadvises that sink.
        /// </summary>
        event _IDPFPVerificationControlEvents_OnCompleteEventHandler OnComplete;
    }

    internal sealed partial class _IDPFPEnrollmentControlEvents_EventProvider
    {
        /// <summary>
        /// Explicit implementation: a caller reaches these accessors only through an
        /// _IDPFPEnrollmentControlEvents_Event reference, and each one defers to the add_ or
        /// remove_ method of the same event name.
        /// </summary>
        event _IDPFPEnrollmentControlEvents_OnDeleteEventHandler _IDPFPEnrollmentControlEvents_Event.OnDelete
        {
            add { add_OnDelete(value); }
            remove { remove_OnDelete(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnEnrollEventHandler _IDPFPEnrollmentControlEvents_Event.OnEnroll
        {
            add { add_OnEnroll(value); }
            remove { remove_OnEnroll(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler _IDPFPEnrollmentControlEvents_Event.OnFingerTouch
        {
            add { add_OnFingerTouch(value); }
            remove { remove_OnFingerTouch(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnFingerRemoveEventHandler _IDPFPEnrollmentControlEvents_Event.OnFingerRemove
        {
            add { add_OnFingerRemove(value); }
            remove { remove_OnFingerRemove(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnCompleteEventHandler _IDPFPEnrollmentControlEvents_Event.OnComplete
        {
            add { add_OnComplete(value); }
            remove { remove_OnComplete(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnReaderConnectEventHandler _IDPFPEnrollmentControlEvents_Event.OnReaderConnect
        {
            add { add_OnReaderConnect(value); }
            remove { remove_OnReaderConnect(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnReaderDisconnectEventHandler _IDPFPEnrollmentControlEvents_Event.OnReaderDisconnect
        {
            add { add_OnReaderDisconnect(value); }
            remove { remove_OnReaderDisconnect(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnSampleQualityEventHandler _IDPFPEnrollmentControlEvents_Event.OnSampleQuality
        {
            add { add_OnSampleQuality(value); }
            remove { remove_OnSampleQuality(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnStartEnrollEventHandler _IDPFPEnrollmentControlEvents_Event.OnStartEnroll
        {
            add { add_OnStartEnroll(value); }
            remove { remove_OnStartEnroll(value); }
        }

        event _IDPFPEnrollmentControlEvents_OnCancelEnrollEventHandler _IDPFPEnrollmentControlEvents_Event.OnCancelEnroll
        {
            add { add_OnCancelEnroll(value); }
            remove { remove_OnCancelEnroll(value); }
        }

        /// <summary>
        /// Detaches every sink still advised and releases the connection point, under the same
        /// lock as add and remove. A provider that is not attached has nothing to clean up.
        /// </summary>
        public void Finalize()
        {
            // Monitor.Enter sits before try, so the Exit in finally runs only once the lock is
            // actually held.
            Monitor.Enter(this);
            try
            {
                // A null connection point means nothing is attached or cleanup already ran;
                // nulling it below makes a second call do nothing.
                if (m_ConnectionPoint != null)
                {
                    foreach (_IDPFPEnrollmentControlEvents_SinkHelper helper in m_aEventSinkHelpers)
                    {
                        // Each helper's cookie is the one returned when its sink was advised, and
                        // it is only meaningful on this connection point, so every unadvise must
                        // come before the release below.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }

                    // Drops the provider's wrapper reference to the connection point now rather
                    // than leaving it to garbage collection.
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    // The helper list goes together with the connection point, so a later pass
                    // sees neither.
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                // In finally so that an exception from Unadvise or ReleaseComObject does not leave
                // the provider locked.
                Monitor.Exit(this);
            }
        }
    }

    internal sealed partial class _IDPFPVerificationControlEvents_EventProvider
    {
        /// <summary>
        /// Same forwarding as the enrollment provider, for its one event.
        /// </summary>
        event _IDPFPVerificationControlEvents_OnCompleteEventHandler _IDPFPVerificationControlEvents_Event.OnComplete
        {
            add { add_OnComplete(value); }
            remove { remove_OnComplete(value); }
        }

        /// <summary>
        /// Detaches every sink still advised and releases the connection point, under the same
        /// lock as add and remove.
        /// </summary>
        public void Finalize()
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (_IDPFPVerificationControlEvents_SinkHelper helper in m_aEventSinkHelpers)
                    {
                        // Same order as the enrollment provider: every cookie is unadvised while
                        // the connection point is still held.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }

                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
