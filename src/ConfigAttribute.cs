/*
 * Marks a field with the column name or custom parser that ConfigParse uses to fill it.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class ConfigAttribute : Attribute
{
    public string Name;
    public bool CustomParse;
    public Type CustomType;
    public string ParseFuncKey;
}
