/*
 * Workshop item states, each with a Description attribute giving its label, such as "Update
 * Pending" for NeedsUpdate and "Checking" for Verify.
 */
using System.ComponentModel;

namespace Client.Workshop {
    public enum WorkshopItemState {
        [Description("Subscribed")]
        Subscribed,
        [Description("Update Pending")]
        NeedsUpdate,
        [Description("Downloading")]
        Downloading,
        [Description("Checking")]
        Verify,
        [Description("Installed")]
        Installed,
    }
}
