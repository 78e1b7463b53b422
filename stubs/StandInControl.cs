// Stand-in, not the real thing: it plays the ActiveX control (its connection point, and firing
// events to the advised sinks) and the runtime's event hookup that Mono lacks (creating the
// provider named by an _Event interface's ComEventInterface attribute). No real control or COM server runs here.
namespace DPFPCtlXLib.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// A control that offers one outgoing interface. Code playing the reader fires an event by
    /// calling a method on each of <see cref="Sinks"/>.
    /// </summary>
    [ComVisible(true)]
    public sealed class StandInControl : IConnectionPointContainer
    {
        /// <summary>
        /// HRESULT CONNECT_E_NOCONNECTION: no such connection point, or no such cookie.
        /// </summary>
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        readonly Type m_EventInterface;

        readonly ConnectionPoint m_ConnectionPoint;

        /// <param name="eventInterface">The outgoing interface, such as
        /// typeof(_IDPFPEnrollmentControlEvents).</param>
        public StandInControl(Type eventInterface)
        {
            m_EventInterface = eventInterface;
            m_ConnectionPoint = new ConnectionPoint();
        }

        /// <summary>
        /// The sinks advised now, in the order advised.
        /// </summary>
        public object[] Sinks
        {
            get
            {
                lock (m_ConnectionPoint.m_Sinks)
                {
                    return m_ConnectionPoint.m_Sinks.Values.ToArray();
                }
            }
        }

        /// <summary>
        /// What the runtime does when a COM object is used through an _Event interface: reads its
        /// ComEventInterface attribute and creates the provider with this control as the argument.
        /// </summary>
        public T Events<T>()
        {
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(ComEventInterfaceAttribute));
            return (T)Activator.CreateInstance(attribute.EventProvider, this);
        }

        /// <summary>
        /// Gives the connection point as a COM object, as a real control does, so that the
        /// provider can release it with Marshal.ReleaseComObject.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != m_EventInterface.GUID)
            {
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            }

            IntPtr unknown = Marshal.GetIUnknownForObject(m_ConnectionPoint);
            try
            {
                ppCP = (IConnectionPoint)Marshal.GetTypedObjectForIUnknown(unknown, typeof(ComConnectionPoint));
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The COM class that wraps the connection point on its way to the provider.
        /// </summary>
        [ComImport, Guid("6B1C8A52-3E0F-4C1D-9B7E-2A4F5D8C9E01")]
        class ComConnectionPoint
        {
        }

        [ComVisible(true)]
        sealed class ConnectionPoint : IConnectionPoint
        {
            internal readonly SortedDictionary<int, object> m_Sinks = new SortedDictionary<int, object>();

            int m_LastCookie;

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                lock (m_Sinks)
                {
                    pdwCookie = ++m_LastCookie;
                    m_Sinks.Add(pdwCookie, pUnkSink);
                }
            }

            public void Unadvise(int dwCookie)
            {
                lock (m_Sinks)
                {
                    if (!m_Sinks.Remove(dwCookie))
                    {
                        throw new COMException("No sink advised under cookie " + dwCookie, CONNECT_E_NOCONNECTION);
                    }
                }
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                throw new NotImplementedException();
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                throw new NotImplementedException();
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotImplementedException();
            }
        }
    }
}
