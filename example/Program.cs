/*
 * Drives two StandInControl instances through a fingerprint session and prints what each
 * subscribed handler receives. Main gets each control's provider through Events and subscribes
 * handlers. It then fires events by calling the advised sinks, removes the touch handler, and
 * disposes both providers before printing the sink counts.
 */
namespace DPFPCtlXLib.Example
{
    using System;
    using DPFPCtlXLib.Stubs;

    /// <summary>
    /// Subscribes to both controls' events and plays the reader with the stand-in control.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            StandInControl enrollment = new StandInControl(typeof(_IDPFPEnrollmentControlEvents));
            _IDPFPEnrollmentControlEvents_Event enrollmentEvents = enrollment.Events<_IDPFPEnrollmentControlEvents_Event>();
            // Kept in a variable because the removal near the end needs this same delegate
            // instance; a new lambda would not match it.
            _IDPFPEnrollmentControlEvents_OnFingerTouchEventHandler onFingerTouch = (reader, finger) => Console.WriteLine("OnFingerTouch: reader {0}, finger {1}", reader, finger);
            enrollmentEvents.OnReaderConnect += (reader, finger) => Console.WriteLine("OnReaderConnect: reader {0}", reader);
            enrollmentEvents.OnFingerTouch += onFingerTouch;
            enrollmentEvents.OnSampleQuality += (reader, finger, quality) => Console.WriteLine("OnSampleQuality: reader {0}, finger {1}, quality {2}", reader, finger, quality);
            enrollmentEvents.OnEnroll += (fingers, template, status) => Console.WriteLine("OnEnroll: finger mask {0}, template of {1} bytes, status {2}", fingers, ((byte[])template).Length, status);
            enrollmentEvents.OnComplete += (reader, finger) => Console.WriteLine("OnComplete: reader {0}, finger {1}", reader, finger);

            string serial = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            int mask = 0;
            Fire(enrollment, sink => sink.OnReaderConnect(serial, 0));
            foreach (int finger in new[] { 7, 8 })
            {
                // Bit finger-1 marks each enrolled finger: finger 7 sets 64, then finger 8 adds
                // 128, so the second OnEnroll reports mask 192.
                mask |= 1 << (finger - 1);
                // A zero-filled template sized by finger, 448 bytes for 7 and 512 for 8; the
                // OnEnroll handler casts it to byte[] to print that length.
                byte[] template = new byte[64 * finger];
                Fire(enrollment, sink => sink.OnFingerTouch(serial, finger));
                Fire(enrollment, sink => sink.OnSampleQuality(serial, finger, 0));
                Fire(enrollment, sink => sink.OnComplete(serial, finger));
                Fire(enrollment, sink => sink.OnEnroll(mask, template, DPFPEventHandlerStatusEnum.EventHandlerStatusSuccess));
            }

            StandInControl verification = new StandInControl(typeof(_IDPFPVerificationControlEvents));
            _IDPFPVerificationControlEvents_Event verificationEvents = verification.Events<_IDPFPVerificationControlEvents_Event>();
            verificationEvents.OnComplete += (features, status) => Console.WriteLine("Verification OnComplete: {0}, {1}", features, status);
            // Fire only takes enrollment sinks, so the verification event is fired here by calling
            // each sink directly.
            foreach (_IDPFPVerificationControlEvents sink in verification.Sinks)
            {
                sink.OnComplete("features of finger 7", DPFPEventHandlerStatusEnum.EventHandlerStatusSuccess);
            }

            enrollmentEvents.OnFingerTouch -= onFingerTouch;
            Console.WriteLine("OnFingerTouch handler removed; touching again:");
            // Prints nothing, because the touch handler's sink was unadvised and the sinks left
            // answer only their own events.
            Fire(enrollment, sink => sink.OnFingerTouch(serial, 7));

            ((IDisposable)enrollmentEvents).Dispose();
            ((IDisposable)verificationEvents).Dispose();
            Console.WriteLine("After Dispose: enrollment control holds {0} sinks, verification control {1}", enrollment.Sinks.Length, verification.Sinks.Length);
        }

        /// <summary>
        /// The control fires an event: it calls the same method on every advised sink.
        /// </summary>
        static void Fire(StandInControl control, Action<_IDPFPEnrollmentControlEvents> call)
        {
            // Sinks returns a copy taken under lock, in the order advised, so a handler that
            // subscribes or unsubscribes does not disturb this loop.
            foreach (_IDPFPEnrollmentControlEvents sink in control.Sinks)
            {
                call(sink);
            }
        }
    }
}
