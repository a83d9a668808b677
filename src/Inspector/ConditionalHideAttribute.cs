/*
 * Marks a class, struct, field or property with the name of a source field and two flags. The code
 * that reads it is outside this file. Constructors that omit reversed or hideInInspector leave
 * them false.
 */
using UnityEngine;

namespace Inspector
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class ConditionalHideAttribute : PropertyAttribute
    {
        /// <summary>
        /// This name is stored as a string, so renaming the field it names does not update it.
        /// </summary>
        public readonly string conditionalSourceField;
        public readonly bool reversed;

        /// This field will not be displayed in the inspector
        public readonly bool hideInInspector;

        public ConditionalHideAttribute(string conditionalSourceField)
        {
            this.conditionalSourceField = conditionalSourceField;
        }

        public ConditionalHideAttribute(string conditionalSourceField, bool reversed)
        {
            this.conditionalSourceField = conditionalSourceField;
            this.reversed = reversed;
        }

        public ConditionalHideAttribute(string conditionalSourceField, bool reversed, bool hideInInspector)
        {
            this.conditionalSourceField = conditionalSourceField;
            this.reversed = reversed;
            this.hideInInspector = hideInInspector;
        }
    }
}
