/*
 * Translates the service's schema Availability values one-to-one into the driver's
 * BlockAvailability values of the same names and throws for anything else.
 */
using System;
using BRASATRA.VirtualDSP.Schema;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;

namespace DspControl.Thrift {
    internal static class AvailabilityConverter {
        public static BlockAvailability ToBlockAvailability(Availability availability) {
            switch (availability) {
                case Availability.AlwaysOn:
                    return BlockAvailability.AlwaysOn;
                case Availability.NotAvailable:
                    return BlockAvailability.NotAvailable;
                case Availability.Switchable:
                    return BlockAvailability.Switchable;
            }
            // Reached for any value outside the three named cases, such as an undefined number
            // cast to the enum.
            throw new Exception("Unknown block availability: " + availability);
        }
    }
}
