/*
 * Passes a dialog its zone number, target plot object and building type.
 */
using UnityEngine;
using UI;

public class ConstructionSelectDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public int zone;
        public GameObject targetPlot;
        public string buildingType;
    }
}
