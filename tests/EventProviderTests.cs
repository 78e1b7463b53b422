/*
 * Checks, through StandInControl, that the event providers turn each add into an advised sink,
 * route every fired event only to its own handler, and unadvise on remove and Dispose. Fired holds
 * distinct arguments for each event. Subscribe attaches a logging handler by event name, and Fire
 * uses reflection to invoke a named interface method on every sink the control holds. Each test
 * builds a fresh control and provider through Events, so sink counts start at zero.
 */
namespace DPFPCtlXLib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using DPFPCtlXLib.Stubs;
    using Xunit;

    public class EventProviderTests
    {
        /// <summary>
        /// Plain objects compare only by reference, so a handler that received a copy or a
        /// different object would fail the equality checks.
        /// </summary>
        static readonly object Template = new object();

        static readonly object Mask = new object();

        /// <summary>
        /// What the control fires for each enrollment event, distinct per event so that a crossed
        /// slot shows.
        /// </summary>
        static readonly Dictionary<string, object[]> Fired = new Dictionary<string, object[]>
        {
            { "OnDelete", new object[] { 1, Mask } },
            { "OnEnroll", new object[] { 2, Mask, Template } },
            { "OnFingerTouch", new object[] { "touch", 3 } },
            { "OnFingerRemove", new object[] { "remove", 4 } },
            { "OnComplete", new object[] { "complete", 5 } },
            { "OnReaderConnect", new object[] { "connect", 6 } },
            { "OnReaderDisconnect", new object[] { "disconnect", 7 } },
            { "OnSampleQuality", new object[] { "quality", 8, 9 } },
            { "OnStartEnroll", new object[] { "start", 10 } },
            { "OnCancelEnroll", new object[] { "cancel", 11 } },
        };

        /// <summary>
        /// Each handler logs its event name followed by its arguments, so a test can tell which
        /// event ran and with what; a name not in the switch subscribes nothing.
        /// </summary>
        static void Subscribe(_IDPFPEnrollmentControlEvents_Event events, string name, List<object[]> log)
        {
            switch (name)
            {
                case "OnDelete": events.OnDelete += (a, b) => log.Add(new object[] { name, a, b }); break;
                case "OnEnroll": events.OnEnroll += (a, b, c) => log.Add(new object[] { name, a, b, c }); break;
                case "OnFingerTouch": events.OnFingerTouch += (a, b) => log.Add(new object[] { name, a, b }); break;
                case "OnFingerRemove": events.OnFingerRemove += (a, b) => log.Add(new object[] { name, a, b }); break;
                case "OnComplete": events.OnComplete += (a, b) => log.Add(new object[] { name, a, b }); break;
                case "OnReaderConnect": events.OnReaderConnect += (a, b) => log.Add(new object[] { name, a, b }); break;
                case "OnReaderDisconnect": events.OnReaderDisconnect += (a, b) => log.Add(new object[] { name, a, b }); break;
                case "OnSampleQuality": events.OnSampleQuality += (a, b, c) => log.Add(new object[] { name, a, b, c }); break;
                case "OnStartEnroll": events.OnStartEnroll += (a, b) => log.Add(new object[] { name, a, b }); break;
                case "OnCancelEnroll": events.OnCancelEnroll += (a, b) => log.Add(new object[] { name, a, b }); break;
            }
        }

        /// <summary>
        /// The control fires one event: it calls that method on every advised sink.
        /// </summary>
        static void Fire(StandInControl control, string name)
        {
            foreach (object sink in control.Sinks)
            {
                // Looks the method up on the enrollment interface and calls it on the sink with
                // that event's arguments from Fired; a sink that does not implement the interface
                // makes Invoke throw.
                typeof(_IDPFPEnrollmentControlEvents).GetMethod(name).Invoke(sink, Fired[name]);
            }
        }

        static StandInControl Enrollment()
        {
            return new StandInControl(typeof(_IDPFPEnrollmentControlEvents));
        }

        [Fact]
        public void EachEnrollmentEventReachesOnlyItsOwnHandlerWithTheArgumentsUnchanged()
        {
            // A fresh control for each event keeps sinks from earlier rounds out of this one.
            foreach (string name in Fired.Keys)
            {
                StandInControl control = Enrollment();
                List<object[]> log = new List<object[]>();
                Subscribe(control.Events<_IDPFPEnrollmentControlEvents_Event>(), name, log);

                // All ten events fire, so a sink that also answered another event's call would add
                // a second log entry.
                foreach (string fired in Fired.Keys)
                {
                    Fire(control, fired);
                }

                // Exactly one entry, from the subscribed event; Skip(1) drops the logged name so
                // the rest compares with the fired arguments element by element.
                object[] received = Assert.Single(log);
                Assert.Equal(name, received[0]);
                Assert.Equal(Fired[name], received.Skip(1).ToArray());
            }
        }

        [Fact]
        public void RemovingAnEnrollmentHandlerDetachesOnlyItsOwnSink()
        {
            StandInControl control = Enrollment();
            _IDPFPEnrollmentControlEvents_Event events = control.Events<_IDPFPEnrollmentControlEvents_Event>();
            List<string> log = new List<string>();
            _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler first = (a, b) => log.Add("first");
            _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler second = (a, b) => log.Add("second");
            _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler third = (a, b) => log.Add("third");

            events.OnFingerTouch += first;
            events.OnFingerTouch += second;
            // Removing first unadvises only its own sink; second's sink stays and is the only one
            // that logs.
            events.OnFingerTouch -= first;
            Fire(control, "OnFingerTouch");
            Assert.Equal(new[] { "second" }, log);

            events.OnFingerTouch -= second;
            // With both handlers gone, the control holds no sink at all.
            Assert.Empty(control.Sinks);

            events.OnFingerTouch += third;
            // A new lambda is a different delegate, so this remove finds no sink, does not throw,
            // and leaves third's sink in place.
            events.OnFingerTouch -= (a, b) => log.Add("never added");
            Assert.Single(control.Sinks);
            Fire(control, "OnFingerTouch");
            // The log accumulates: second from the first firing, then third from this one.
            Assert.Equal(new[] { "second", "third" }, log);
        }

        [Fact]
        public void VerificationCompleteIsDeliveredUntilItsHandlerIsRemoved()
        {
            StandInControl control = new StandInControl(typeof(_IDPFPVerificationControlEvents));
            _IDPFPVerificationControlEvents_Event events = control.Events<_IDPFPVerificationControlEvents_Event>();
            List<object[]> log = new List<object[]>();
            _IDPFPVerificationControlEvents_OnCompleteEventHandler handler = (a, b) => log.Add(new[] { a, b });
            object features = new object();
            object status = new object();

            events.OnComplete += handler;
            foreach (_IDPFPVerificationControlEvents sink in control.Sinks)
            {
                sink.OnComplete(features, status);
            }

            object[] received = Assert.Single(log);
            // Assert.Same checks reference identity, so the objects must reach the handler neither
            // wrapped nor copied.
            Assert.Same(features, received[0]);
            Assert.Same(status, received[1]);

            events.OnComplete -= handler;
            Assert.Empty(control.Sinks);
        }

        [Fact]
        public void DisposeDetachesEverySinkOfEitherProvider()
        {
            StandInControl enrollment = Enrollment();
            _IDPFPEnrollmentControlEvents_Event enrollmentEvents = enrollment.Events<_IDPFPEnrollmentControlEvents_Event>();
            StandInControl verification = new StandInControl(typeof(_IDPFPVerificationControlEvents));
            _IDPFPVerificationControlEvents_Event verificationEvents = verification.Events<_IDPFPVerificationControlEvents_Event>();
            List<object[]> log = new List<object[]>();
            Subscribe(enrollmentEvents, "OnDelete", log);
            Subscribe(enrollmentEvents, "OnEnroll", log);
            // Three sinks in all: two on the enrollment control and one on the verification
            // control.
            verificationEvents.OnComplete += (a, b) => log.Add(new[] { a, b });

            ((IDisposable)enrollmentEvents).Dispose();
            ((IDisposable)verificationEvents).Dispose();

            // Dispose alone must detach everything, without removing any handler.
            Assert.Empty(enrollment.Sinks);
            Assert.Empty(verification.Sinks);
            Fire(enrollment, "OnDelete");
            Fire(enrollment, "OnEnroll");
            Assert.Empty(log);
        }

        [Fact]
        public void AControlWithoutTheInterfaceMakesTheAddThrowAndKeepsNoSink()
        {
            StandInControl control = new StandInControl(typeof(_IDPFPVerificationControlEvents));
            // The provider is created against a control whose only connection point is for the
            // verification interface.
            _IDPFPEnrollmentControlEvents_Event events = control.Events<_IDPFPEnrollmentControlEvents_Event>();

            // The add asks FindConnectionPoint for the enrollment interface's GUID, which this
            // control rejects with a COMException.
            Assert.Throws<COMException>(() => events.OnComplete += (a, b) => { });
            // A failed add leaves nothing advised.
            Assert.Empty(control.Sinks);
        }

        [Fact]
        public void TheSameDelegateAddedTwiceRunsTwiceAndNeedsTwoRemoves()
        {
            StandInControl control = Enrollment();
            _IDPFPEnrollmentControlEvents_Event events = control.Events<_IDPFPEnrollmentControlEvents_Event>();
            int calls = 0;
            _IDPFPEnrollmentControlEvents_OnReaderConnectEventHandler handler = (a, b) => calls++;

            // Each add advises its own sink, even for the identical delegate.
            events.OnReaderConnect += handler;
            events.OnReaderConnect += handler;
            Fire(control, "OnReaderConnect");
            // One firing reaches both sinks, giving 2 calls.
            Assert.Equal(2, calls);

            events.OnReaderConnect -= handler;
            Fire(control, "OnReaderConnect");
            // One remove unadvises one sink, so the next firing adds a single call, giving 3.
            Assert.Equal(3, calls);

            events.OnReaderConnect -= handler;
            // The second remove takes the last remaining sink.
            Assert.Empty(control.Sinks);
        }
    }
}
