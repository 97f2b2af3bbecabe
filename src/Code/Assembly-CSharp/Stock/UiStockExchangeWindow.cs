/*
 * Hosts the stock exchange window. It registers itself on UnityUiRoot when spawned and, on each
 * GUI update while visible, refreshes the management, members and world views in that order.
 */
using UnityEngine;
using UnityEngine.UI;


	public class UiStockExchangeWindow : UiBaseWindow {

        [SerializeField]
		UiStockExchangeManagementView managementView; 

		[SerializeField]
		UiStockExchangeMembersView membersView;
		
		[SerializeField]
		UiStockExchangeWorldView worldStockExchangeView;

        [SerializeField]
        ContentSizeFitter mobileResizer;

        /// <summary>
        /// Starts at 10 so the first Update already passes the check; after that the fitter is
        /// toggled every 11th frame.
        /// </summary>
        int counter = 10;


        public override void OnSpawn()
        {
            UnityUiRoot.Instance.StockExchangeWindow = this;
        }

        protected override void OnGuiUpdate()
        {
            UpdateViews();
        }

        void Update() {
            if (mobileResizer != null) {
                counter++;
                if (counter > 10) {
                    // Turning the ContentSizeFitter off and on again makes it recalculate its
                    // size.
                    mobileResizer.enabled = false;
                    mobileResizer.enabled = true;
                    counter = 0;
                }
            }
        }

		public void UpdateViews()
		{
			if (IsWindowVisible) {
				managementView.UpdatePanel();
				membersView.UpdatePanel();
				worldStockExchangeView.UpdateViews();
			}
		}
    }
