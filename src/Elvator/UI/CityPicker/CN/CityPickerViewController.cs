#define LOG_INFO

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;
using MisaTro.Services;
using JaldaTor.Control;
using JaldaTor.Helpers;

namespace Elvator.UI.CityPicker.CN
{
    using Debug = MisaTro.Services.Debug;
    
    public class CityPickerViewController : UIListViewController, INavBarStackable, IHeaderBar
    {
        //UI Members
        public bool hideNavBarOnShow;

        //Data Members
        private List<string> filteredCities;
        private List<string> topCities;

        private List<string> allCities; // allCities holds the display names of the cities from the API call
        private List<CityInfo> cities; // cities is what we get from the API

        private float period = 1.0f;
        private float timer;
        private bool showingScrollList;
        #region INavBarStackable
        //Initializers
        public CityPickerViewController()
        {
        }

        //Delegation
        public void OnPush()
        {
        }

        public void OnPop()
        {
        }

        public string NavBarTitle
        {
            get
            {
                return LocalizationCenter.Localize("#CityPicker_NavBarTitle");
            }
        }
        /// <summary>
        /// The view controller that pushed this view controller or null 
        /// </summary>
        public UINavStackController NavController
        {
            get;
            set;
        }

        public bool HideNavBarOnShow
        {
            get
            {
                return hideNavBarOnShow;
            }
        }
        #endregion

        //Callbacks
        public Action<string, string> OnCityPicked { private get; set; }

        #region UI Outlet Accessors

        //City pickup buttons
        [UIOutletAttribute("TopCity1")]
        public UILabel TopCity1
        {
            get;
            set;
        }

        [UIOutletAttribute("TopCity2")]
        public UILabel TopCity2
        {
            get;
            set;
        }

        [UIOutletAttribute("TopCity3")]
        public UILabel TopCity3
        {
            get;
            set;
        }

        [UIOutletAttribute("TopCity4")]
        public UILabel TopCity4
        {
            get;
            set;
        }

        [UIOutletAttribute("TopCity5")]
        public UILabel TopCity5
        {
            get;
            set;
        }

        [UIOutletAttribute("TopCity6")]
        public UILabel TopCity6
        {
            get;
            set;
        }

        //Container for pickup buttons, search field, and city list
        [UIOutletAttribute("Picker")]
        public Transform Picker
        {
            get;
            set;
        }

        //Container for scrollview, which contains city list
        [UIOutletAttribute("List")]
        public UISprite List
        {
            get;
            set;
        }

        //Label, active when there are no cities to display
        [UIOutletAttribute("NoItemsToShow")]
        public UILabel NoItemsToShow
        {
            get;
            set;
        }

        //Scroll panel of city list
        [UIOutletAttribute("ScrollPanel")]
        public UIPanel ScrollPanel
        {
            get;
            set;
        }

        //Scroll view of city list
        [UIOutletAttribute("ScrollView")]
        public UIScrollView ScrollView
        {
            get;
            set;
        }

        //Search Field
        [UIOutletAttribute("SearchField")]
        public UIInput SearchField
        {
            get;
            set;
        }

        [UIOutletAttribute("BGUpper")]
        public Transform BGUpper
        {
            get;
            set;
        }
        #endregion

        #region UIListViewController

        //Displacement for scrubber to determine when to shift list elements
        public override int ScrollOffset
        {
            get
            {
                return (int)(-ScrollPanel.clipOffset.y);
            }
        }

        //Diameter of one list element
        public override int CellDiameter
        {
            get
            {
                return 80;
            }
        }

        //Diameter of the view that contains the list element
        public override int ViewDiameter
        {
            get
            {
                return List.height;
            }
        }

        //Threshold for when list begins instantiating elements to unload
        public override int LoadOffset
        {
            get
            {
                return CellDiameter * 4;
            }
        }

        //Threshold for when list begins destroying view elements to conserve memory
        public override int UnloadOffset
        {
            get
            {
                return CellDiameter * 6;
            }
        }

        public override bool ShouldCreateListOnInit
        {
            get { return false; }
        }

        public override bool ShouldDestroyListOnViewDidUnload
        {
            get { return true; }
        }

        //Length of list
        public override int ListLength
        {
            get
            {
                return filteredCities.Count;
            }
        }

        public override ListDirection Direction
        {
            get
            {
                return ListDirection.VERTICAL;
            }
        }

        public override Transform ListRoot
        {
            get
            {
                return ScrollPanel.transform;
            }
        }

        #endregion
    
        #region ViewController Lifecycle methods

        public override void Init()
        {
            base.Init();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        List<string> GetCityNameList(List<CityInfo> cities)
        {
            if (cities == null || cities.Count == 0)
                return new List<string>();

            List<string> cityNames = new List<string>();

            foreach (CityInfo city in cities)
            {
                if (!cityNames.Contains(city.DisplayName))
                    cityNames.Add(city.DisplayName);
                else
                    UnityEngine.Debug.Log("Cities duplicated!" + city.DisplayName);
            }

            return cityNames;
        }

        protected override void ViewDidLoad()
        {
            cities = ComRepository.GetCityPickerComInstance().GetCityList();
            allCities = GetCityNameList(cities);
            topCities = GetCityNameList(ComRepository.GetCityPickerComInstance().GetPopularCities(6));
        
            filteredCities = allCities;

            TopCity1.text = GetTopCityNameAtIndex(0);
            TopCity2.text = GetTopCityNameAtIndex(1);
            TopCity3.text = GetTopCityNameAtIndex(2);
            TopCity4.text = GetTopCityNameAtIndex(3);
            TopCity5.text = GetTopCityNameAtIndex(4);
            TopCity6.text = GetTopCityNameAtIndex(5);

            base.ViewDidLoad();
        }

        protected override void ViewDidUnload()
        {
            base.ViewDidUnload();
        }

        protected override void ViewDidShow()
        {
            base.ViewDidShow();

            OnScreenResize();
            ShowScrollList(false);
            List.topAnchor.absolute = 0;
            List.ResetAndUpdateAnchors();
        }

        protected override void ViewDidHide()
        {
            base.ViewDidHide();
        }

        public void YesAction()
        {
    #if UNITY_ANDROID
            Application.Quit();
    #endif
        }
        #endregion
    
        protected override void Update()
        {
            base.Update();
    
            if (!IsViewLoaded) return;
    
            if (ScrollPanel.clipOffset.y > 0)
            {
                ScrollPanel.transform.localPosition = Vector3.zero;
                ScrollPanel.clipOffset = Vector2.zero;
            }
    
            timer += Time.deltaTime;
            
            if(period > timer)
            {
                timer = 0;
            }
        }
    
        #region OnAppReskin

        protected override void OnAppReskin(UIPalette basePalette)
        {
            base.OnAppReskin(basePalette);
        }
        #endregion

        #region OnScreenResize
        protected override void OnScreenResize()
        {
            base.OnScreenResize();
        }
        #endregion

        #region UIActions

        #region City Picking callbacks

        [UIActionAttribute("TopCity1_Pressed")]
        public void TopCity1_Pressed()
        {
            SelectCityNamed(GetTopCityNameAtIndex(0));
        }

        [UIActionAttribute("TopCity2_Pressed")]
        public void TopCity2_Pressed()
        {
            SelectCityNamed(GetTopCityNameAtIndex(1));
        }

        [UIActionAttribute("TopCity3_Pressed")]
        public void TopCity3_Pressed()
        {
            SelectCityNamed(GetTopCityNameAtIndex(2));
        }

        [UIActionAttribute("TopCity4_Pressed")]
        public void TopCity4_Pressed()
        {
            SelectCityNamed(GetTopCityNameAtIndex(3));
        }

        [UIActionAttribute("TopCity5_Pressed")]
        public void TopCity5_Pressed()
        {
            SelectCityNamed(GetTopCityNameAtIndex(4));
        }

        [UIActionAttribute("TopCity6_Pressed")]
        public void TopCity6_Pressed()
        {
            SelectCityNamed(GetTopCityNameAtIndex(5));
        }
        #endregion

        #region Search Field callbacks
        [UIActionAttribute("SearchField_Submitted")]
        public void SearchField_Submitted()
        {
            Debug.LogInfo("SearchField_Submitted: value = " + SearchField.value, Debug.LogTag.Untagged);
            FilterScrollList(SearchField.value);
        }
        
        [UIActionAttribute("SearchField_Changed")]
        public void SearchField_Changed() 
        {
            Debug.LogInfo("SearchField_Changed: value = " + SearchField.value, Debug.LogTag.Untagged);
            FilterScrollList(SearchField.value);
        }

        [UIActionAttribute("KeyboardArea_Changed(Rect)")]
        public void KeyboardArea_Changed(Rect area)
        {
            Debug.LogInfo(
                "KeyboardArea_Changed: area = " + area.ToString() +
                ", Screen.height = " + Screen.height,
                Debug.LogTag.Untagged);

            if (!showingScrollList)
                ShowScrollList(true);
        }
        #endregion

        #endregion

        #region Data retrieval
        /// <summary>
        /// Retrieves the name of one of the top cities to display.
        /// </summary>
        /// <param name="index">The index of the city to display.</param>
        /// <returns>A string containing the name of the city.</returns>
        public string GetTopCityNameAtIndex(int index)
        { 
            try
            {
                return topCities[index];
            }
            catch(Exception e)
            {
                Debug.LogError("GetTopCityNameAtIndex: failed with exception = \n" + e,
                             Debug.LogTag.Untagged);
                               
                return string.Empty;
            }
        }

        /// <summary>
        /// Retrieves the name of the city at the provided index in the list.
        /// </summary>
        /// <param name="index">Index of the list cell containing the desired city.</param>
        /// <returns>String containing name of the city.</returns>
        public string GetCityNameAtIndex(int index)
        {
            try
            {
                return filteredCities[index];
            }
            catch (Exception e)
            {
                Debug.LogError("GetCityNameAtIndex: failed with exception = \n" + e,
                               Debug.LogTag.Untagged);
                               
                return string.Empty;
            }
        }

        /// <summary>
        /// Handles city selection given an index into the list of filtered cities.
        /// </summary>
        /// <param name="index">The index of the city name to select.</param>
        public void SelectCityNameAtIndex(int index)
        {
            string cityName;
            
            try
            {
                cityName = filteredCities[index];
            }
            catch (Exception e)
            {
                Debug.LogError("SelectCityNameAtIndex: failed for index = " + index +
                               " with exception = \n" + e,
                               Debug.LogTag.Untagged);
                               
                return;
            }
            
            SelectCityNamed(cityName);
        }

        /// <summary>
        /// Performs city selection logic and reports the picked city.
        /// </summary>
        /// <param name="cityName">Name of the city.</param>
        private void SelectCityNamed(string cityName)
        {
            if (string.IsNullOrEmpty(cityName))
            {
                Debug.LogError("SelectCityNamed: failed, cityName was null or empty.", Debug.LogTag.Untagged);
                return;
            }
            
            Debug.LogInfo("SelectCityNamed: cityName = " + cityName, Debug.LogTag.Untagged);

            CityInfo city = cities.Find(x => x.DisplayName.Equals(cityName));

            OnCityPicked(city.Name, cityName);
        }    
        #endregion /Data retrieval
    
        #region Scroll list
        private void ShowScrollList(bool show) 
        {
            if (show) 
            {
                List.gameObject.SetActive(true);
                BGUpper.gameObject.SetActive(false);
                showingScrollList = true;
            } 
            else
            {
                List.gameObject.SetActive(false);
                BGUpper.gameObject.SetActive(true);
                Picker.gameObject.SetActive(true);
                showingScrollList = false;
            }
        }
        
        private void FilterScrollList(string value)
        {
            if (!showingScrollList) ShowScrollList(true);
            
            List<string> newCities = string.IsNullOrEmpty(value) ? allCities : allCities.Where(str => str.Contains(value)).ToList();
            UpdateData(newCities);
            
            CenterOnCell(0, true);
        }
        
        private void UpdateData(List<string> newCities)
        {
            Debug.LogInfo("UpdateData", Debug.LogTag.Untagged);
            if (newCities == null) throw new ArgumentNullException("newCities");
    
            List<string> dupes = filteredCities.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            ObjectListComparer<string> result = new ObjectListComparer<string>(filteredCities, newCities);
            filteredCities = newCities;
            ReorderData(result.GetResult());
            
            if (IsViewLoaded) {
                if (filteredCities.Count > 0)
                    NoItemsToShow.gameObject.SetActive(false);
                else
                    NoItemsToShow.gameObject.SetActive(true);
            }
        }        
        #endregion
    }
}
