/*
 * A list cell that takes its city name from the parent picker by index when its data is created,
 * displays it, and reports its index back when tapped. Parent must be a CityPickerViewController,
 * because every use casts it to one.
 */
using UnityEngine;
using JaldaTor.Control;

namespace Elvator.UI.CityPicker.CN
{
    /// <summary>
    /// One row of the city picker's search list: shows the filtered city at its index, a tap picks it.
    /// </summary>
    public class CityPickerCellViewController : UIListCellViewController
    {
        class CityCellData : UIListCellData
        {
            public string CityName;

            public override void Dispose()
            {
            }
        }

        [UIOutlet("CityLabel")]
        public UILabel CityLabel { get; set; }

        CityPickerViewController ParentList { get { return (CityPickerViewController)Parent; } }

        [UIAction("OnCellPressed")]
        public void OnCellPressed()
        {
            ParentList.SelectCityNameAtIndex(Index);
        }

        #region Cell Management
        /// <summary>
        /// Data is dropped once the cell is no longer required, so the name is fetched again from
        /// the parent for whatever index the cell holds next.
        /// </summary>
        public override bool UnloadDataOnUnrequire { get { return true; } }

        protected override UIListCellData CreateCellData()
        {
            return new CityCellData { CityName = ParentList.GetCityNameAtIndex(Index) };
        }

        protected override void RefreshView()
        {
            CityCellData data = Data as CityCellData;
            // A missing or foreign data object shows an empty label.
            CityLabel.text = data != null ? data.CityName : string.Empty;
        }

        protected override void ClearView()
        {
            // Skips the label while the view is not loaded.
            if (IsViewLoaded) CityLabel.text = string.Empty;
        }

        protected override void MoveView()
        {
            PlaceView();
        }

        public override void CenterOn(bool animated)
        {
            // Springs the scroll panel so this cell sits at the panel origin. A strength of 1000
            // makes the non-animated case jump almost at once.
            SpringPanel.Begin(ParentList.ScrollPanel.gameObject, -GetCalculatedViewPosition(), animated ? 8f : 1000f);
        }

        protected override void SendAnalyticsEvent()
        {
        }
        #endregion
    }
}
