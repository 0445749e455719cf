using System;

// Public field kept out of the normal inspector view (still serialized).
[AttributeUsage(AttributeTargets.Field)]
public class HideInNormalInspectorAttribute : Attribute {
}
