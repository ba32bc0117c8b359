/*
 * Internal contract with two get-only DateTime properties, three parameterless boolean checks and
 * a double duration.
 */
namespace App.Contracts {
    internal interface IDateRange {
        bool IsActive();
        global::System.DateTime EffectiveStartDate { get;}
        global::System.DateTime EffectiveEndDate { get;}
        bool IsExpired();
        bool IsValidOn();
        double GetDurationDays();
    }
}
