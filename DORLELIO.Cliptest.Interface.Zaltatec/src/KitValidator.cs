/*
 * Tracks the kit scans still outstanding for one pending test start. Validation counts as in
 * progress while any scans remain, and each scan is removed once matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.Events;

namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    public class KitValidator
    {
        public bool ValidationInProgress => Kits.Any();

        public List<KitScan> Kits { get; private set; }

        public ReadyStartTestEventArgs StartTestArgs { get; private set; }

        public int KitScanCount { get; private set; }

        public KitValidator()
        {
            Kits = new List<KitScan>();
        }

        public void Start(ReadyStartTestEventArgs e, IEnumerable<KitScan> kits)
        {
            StartTestArgs = e;
            // ToList copies the sequence, so later removals leave the caller's collection alone.
            Kits = kits.ToList();

            // Kept as the "M" of the "scan N of M" prompt while Kits shrinks.
            KitScanCount = Kits.Count;
        }

        public void Stop()
        {
            Kits.Clear();
        }

        public void KitScanReceived(KitScan kit)
        {
            // KitScan does not override Equals, so only the same instance taken from Kits is
            // removed.
            if (Kits.Contains(kit))
            {
                Kits.Remove(kit);
            }
        }

        public KitScan GetNextKitScan()
        {
            // Lowest remaining Index, or null once Kits is empty.
            return Kits.OrderBy(k => k.Index).FirstOrDefault();
        }
    }
}
