/*
 * A UITable whose children are ordered by the caller-supplied customSort comparison.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UISortableTable : UITable
{
    public Comparison<Transform> customSort;
    protected override void Sort( List<Transform> list )
    {
        list.Sort(customSort);
    }    
}
