// Stand-in for UnityDI's Dependency attribute (global namespace, so files importing either UnityDI namespace see it).
using System;

/// <summary>Marks a public property that the container fills; the name picks a named registration.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class DependencyAttribute : Attribute
{
    public DependencyAttribute()
    {
    }

    public DependencyAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
}
