/*
 * Turns configuration finishing-action records into FinishingActionAdapter objects, each holding a
 * typed action kind and its list of allowed values. CreateFinishingActions drops any record whose
 * type string is not a key of actionTypeMapping, so the private constructor can index that map
 * directly. The constructor then splits the record's value on spaces and maps each token through
 * actionValueMapping. Both maps are static, are filled when the class is first used, and match
 * keys with the default case-sensitive string comparison.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    using System;
    using System.Collections.Generic;

    using Ixvera.IFace.Systemconfig;
    using Ixvera.Proglibs.Dus;

    /// <summary>
    /// Class that adapts a FinishingAction_Type from SysML to a FinishingAction.
    /// </summary>
    /// <remarks>
    /// It implements IFinishingAction and uses SysML to retrieve the finishing action "type" and "value".
    /// </remarks>
    internal class FinishingActionAdapter : Ixvera.IFace.Systemconfig.FinishingAction
    {
        /// <summary>
        /// Kept records stay in input order. An empty array gives an empty list, and a type written
        /// as "Punch" does not match "punch", so it is dropped without any trace.
        /// </summary>
        public static List<FinishingActionAdapter> CreateFinishingActions(FinishingAction_Type[] finishingActions)
        {
            List<FinishingActionAdapter> finishingActionAdapter = new List<FinishingActionAdapter>();
            foreach (FinishingAction_Type fa in finishingActions)
            {
                if (actionTypeMapping.ContainsKey(fa.type))
                {
                    finishingActionAdapter.Add(new FinishingActionAdapter(fa));
                }
            }

            return finishingActionAdapter;
        }

        private FinishingActionAdapter(FinishingAction_Type finishingAction)
        {
            Dus.Trace3("Managing finishing action type " + finishingAction.type);
            // The indexer would throw KeyNotFoundException for an unknown type; this constructor
            // is only reached from CreateFinishingActions, which has already filtered those out.
            this.Type = actionTypeMapping[finishingAction.type];

            if (finishingAction.value.Length > 0)
            {
                Dus.Trace3("Splitting finishing action value " + finishingAction.value);
                // Splitting on spaces with empty entries removed makes "TWO  THREE" and "TWO
                // THREE" both give TwoHole then ThreeHole. A token such as "two" or "FIVE" is only
                // traced and adds nothing.
                var actionValues = finishingAction.value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String actionValue in actionValues)
                {
                    if (actionValueMapping.ContainsKey(actionValue))
                    {
                        Dus.Trace3("Managing finishing action value " + actionValue);
                        this.AllowedValues.Add(actionValueMapping[actionValue]);
                    }
                    else
                    {
                        Dus.Trace3("Unmanaged finishing action value " + actionValue);
                    }
                }
            }
            else
            {
                Dus.Trace3("No finishing action value");
            }
        }

        /// <summary>
        /// Only these two type strings survive CreateFinishingActions; all other record types are
        /// discarded.
        /// </summary>
        private static IDictionary<String, FinishingActionType> actionTypeMapping = new Dictionary<String, FinishingActionType>()
        {
            { "punch", FinishingActionType.Punch },
            { "crease", FinishingActionType.Crease }
        };

        private static IDictionary<String, FinishingActionValue> actionValueMapping = new Dictionary<String, FinishingActionValue>()
        {
            { "CREASE_ON", FinishingActionValue.CreaseOn },
            { "CREASE_OFF", FinishingActionValue.CreaseOff },
            { "CUSTOM", FinishingActionValue.Custom },
            { "NONE", FinishingActionValue.Unprunched },
            { "TWO", FinishingActionValue.TwoHole },
            { "THREE", FinishingActionValue.ThreeHole },
            { "FOUR", FinishingActionValue.FourHole },
            { "MIXED", FinishingActionValue.Mixed }
        };
    }
}
