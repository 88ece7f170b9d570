/*
 * Wraps one march record from the march table, keeps the ids of marches that joined its rally, and
 * manages an optional troop view taken from the PVP troop view manager. The constructor loads the
 * record, fills the rally list and tries to create the view. Update, reload and recall all call
 * CreateView first, so a view appears once the mode and state allow it. Dispose clears the data
 * and view only when there is no view or the view reports CanDone; otherwise it hands the rally
 * list to the view and keeps both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DB;

namespace March
{
    public class March
    {
        /// <summary>
        /// Null when the table has no record for the id, or after ClearData; most public methods
        /// return early in that case.
        /// </summary>
        private MarchData _marchData = null;

        /// <summary>
        /// Holds each joined march id once, in slot order; it stays empty for marches outside a
        /// rally.
        /// </summary>
        public List<long> rallyJoinMarchId = new List<long>();

        /// <summary>
        /// Set only by CreateView and cleared by DeleteView or DisposeView, so it stays null
        /// outside PVP or Pit mode and in the stationary states listed below.
        /// </summary>
        public MarchViewControler troopsView = null;

        /// <summary>
        /// Loads the record by id. If the record is missing, the rally list stays empty and no
        /// view is made.
        /// </summary>
        public March(long marchId)
        {
            _marchData = DBManager.inst.DB_March.Get(marchId);
            if (_marchData != null)
            {
                InitRallyMarchId(_marchData.rallyId);
                CreateView();
            }
        }
        public DB.MarchData marchData
        {
            get { return _marchData; }
        }

        private void InitRallyMarchId(long rallyId)
        {
            // A rallyId of zero or less means no rally. Example: joined slots with marchIds 7, 9
            // and 7 give [7, 9].
            if (rallyId > 0)
            {
                RallyData rootRallyData = DBManager.inst.DB_Rally.Get(rallyId);
                if (rootRallyData != null)
                {
                    foreach (var item in rootRallyData.slotsInfo_joined)
                    {
                        long id = item.Value.marchId;
                        if (!rallyJoinMarchId.Contains(id))
                        {
                            rallyJoinMarchId.Add(id);
                        }
                    }
                }
            }
        }

        public void CreateView()
        {
            if (troopsView == null)
            {
                // Does nothing if a view already exists. Only moving states get a view; marches
                // that are gathering, encamping, reinforcing, holding, building, defending,
                // demolishing or rallying stay without one.
                if ((GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode
                    || GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PitMode)
                    )
                {
                    //采集、驻防、援助、驻防奇迹
                    if (_marchData.state != MarchData.MarchState.gathering
                        && _marchData.state != MarchData.MarchState.encamping
                        && _marchData.state != MarchData.MarchState.reinforcing
                        && _marchData.state != MarchData.MarchState.holding_wonder
                        && _marchData.state != MarchData.MarchState.building
                        && _marchData.state != MarchData.MarchState.defending_fortress
                        && _marchData.state != MarchData.MarchState.demolishing_fortress
                        && _marchData.state != MarchData.MarchState.rallying
                        && _marchData.state != MarchData.MarchState.holding_ac_building
                        )
                    {
                        // The view is fetched by march id and gets a back-link to this object.
                        troopsView = PVPSystem.Instance.troopViewManager.GetTroopView(_marchData.marchId);
                        troopsView.marchData = marchData;
                        troopsView.owner = this;
                    }
                }
            }
        }

        /// <summary>
        /// Releases the view whether or not PVPSystem is available, unlike DisposeView.
        /// </summary>
        public void DeleteView()
        {
            if (troopsView != null)
            {
                troopsView.ReleaseTroops();
                troopsView = null;
            }
        }

        /// <summary>
        /// Null data is ignored. The state check in CreateView reads the stored record, not the
        /// data passed in.
        /// </summary>
        public void UpdateMarchData(MarchData data)
        {
            if (data == null)
                return;

            CreateView();

            if (troopsView != null)
                troopsView.UpdateData(data);

            return;
        }

        public void ReloadControler()
        {
            if( marchData == null )
            {
                return;
            }
            CreateView();
            if (troopsView != null)
            {
                troopsView.ReloadControler();
            }

            return;
        }

        /// <summary>
        /// Same steps as ReloadControler: ensure a view, then reload its controller.
        /// </summary>
        public void Recall()
        {
            if (marchData == null)
            {
                return;
            }
            CreateView();
            if (troopsView != null)
            {
                troopsView.ReloadControler();
            } 
        }

        public void ClearData()
        {
            if (_marchData == null)
                return;
            
            // The id is read first because the field is nulled before DisposeMarch runs;
            // afterwards the null checks in the other methods make them return early.
            long id = _marchData.marchId;
             _marchData = null;
           
            GameEngine.Instance.marchSystem.DisposeMarch(id);
        }

        public void RallyAttackDone()
        {
            if (marchData == null)
                return;

            if (troopsView != null)
                troopsView.SetRallyAttackDone();
           
        }

        public void FortressAttackDone()
        {
            if (marchData == null)
                return;

            if (troopsView != null)
                troopsView.SetFortressAttackDone();

        }

        public void DisposeView()
        {
            // The view is kept when PVPSystem is unavailable or has no troop view manager.
            if (troopsView != null && PVPSystem.Instance.IsAvailable 
                && PVPSystem.Instance.troopViewManager != null)
            {
                troopsView.ReleaseTroops();
                troopsView = null;
            }
        }
        
        public void Dispose()
        {
            if (troopsView != null && troopsView.CanDone)
            {
                ClearData();
                DisposeView();
            }else if (troopsView == null)
            {
                ClearData();
                DisposeView();
            }else{
                // The view is still busy, so it gets this rally list and nothing is cleared yet.
                troopsView.rallyJoinMarchId = rallyJoinMarchId;
            } 
        }
    }
}
