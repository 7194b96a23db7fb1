/*
 * Describes a source of ripping limit settings that RippingLimitation adapts. It supplies the
 * candidate values, the allowed range that filters them, the stored limit, whether this limit is
 * the active choice and whether it may be chosen.
 */
using System.Collections.Generic;

namespace IxroVex.AutoRipContext {
    public interface RippingLimitationConfigInterface {
        List<int> LimitValues {
            get;
        }

        int MinLimit {
            get;
        }

        int MaxLimit {
            get;
        }

        int Limit {
            get;
            set;
        }

        bool IsSelected {
            get;
            set;
        }

        bool IsAllowed {
            get;
        }
        
        bool IsCurrentLimitValueAllwoed { 
            get;
        }
    }
}
