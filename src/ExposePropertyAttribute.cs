using System;

/// <summary>
/// Editor hint: shows a property in the inspector. No runtime effect.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute {
}
