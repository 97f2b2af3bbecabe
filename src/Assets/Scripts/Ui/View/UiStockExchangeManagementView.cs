using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiStockExchangeManagementView : MonoBehaviour, PlayerStockExchange.IMembersListChanged, StockExchangeManager.IOnStockExchangeModifiedListener {
    [SerializeField]
    private GameObject requiredProjectsView;
    [SerializeField]
    private GameObject requiredProjectsRoot;
    [SerializeField]
    private GameObject implementationCostView;
    [SerializeField]
    private GameObject incomeView;
    [SerializeField]
    private GameObject scoreIncomeView;
    [SerializeField]
    private GameObject monthlyCostsView;
    [SerializeField]
    private Text implementationMoney;
    [SerializeField]
    private Text implementationActionPoints;
    [SerializeField]
    private Text incomeMoney;
    [SerializeField]
    private Text incomeScore;
    [SerializeField]
    private Text maintenanceCosts;
    [SerializeField]
    private Text worldGdpCoverageLabel;
    [SerializeField]
    private UiProjectSelector missingProjectsPrefab;
    [SerializeField]
    private GameObject openStockContainer;
    [SerializeField]
    private Button openStockButton;
    [SerializeField]
    private GameObject closeStockContainer;
    [SerializeField]
    private GameObject worldGdpCoverageView;
    [SerializeField]
    private UiStockExchangeMembersView membersView;
    [SerializeField]
    private string percentageFormat = "{0}%";
    [SerializeField]
    private float floatPrecision = 2.0f;
    [SerializeField]
    private float floatVisualisationMultiplier = 100.0f;
    [SerializeField]
    private string openStockTitleKey = "OPEN_STOCK_TITLE";
    [SerializeField]
    private string closeStockTitleKey = "CLOSE_STOCK_TITLE";
    private List<UiProjectSelector> requiredProjectsList = new List<UiProjectSelector>();

    #region Properties
    public SoundsManager CurrentSoundsManager
    {
        get
        {
            return GlobalManager.Instance.SoundManager;
        }
    }

    protected GameObject RequiredProjectsView {
        get {
            return requiredProjectsView;
        }

        set {
            requiredProjectsView = value;
        }
    }

    protected GameObject ImplementationCostView {
        get {
            return implementationCostView;
        }

        set {
            implementationCostView = value;
        }
    }

    protected GameObject IncomeView {
        get {
            return incomeView;
        }

        set {
            incomeView = value;
        }
    }

    protected GameObject ScoreIncomeView {
        get {
            return scoreIncomeView;
        }
    }

    protected GameObject MonthlyCostsView {
        get {
            return monthlyCostsView;
        }

        set {
            monthlyCostsView = value;
        }
    }

    protected Text ImplementationMoney {
        get {
            return implementationMoney;
        }

        set {
            implementationMoney = value;
        }
    }

    protected Text ImplementationActionPoints {
        get {
            return implementationActionPoints;
        }

        set {
            implementationActionPoints = value;
        }
    }

    protected Text IncomeMoney {
        get {
            return incomeMoney;
        }

        set {
            incomeMoney = value;
        }
    }

    protected Text IncomeScore {
        get {
            return incomeScore;
        }

        set {
            incomeScore = value;
        }
    }

    protected PlayerStockExchange HumanPlayerStock {
        get {
            return GlobalManager.Instance.Player.Economy.StockExchange;
        }
    }

    protected UiProjectSelector MissingProjectsPrefab {
        get {
            return missingProjectsPrefab;
        }
    }

    protected List<UiProjectSelector> RequiredProjectsList {
        get {
            return requiredProjectsList;
        }

        set {
            requiredProjectsList = value;
        }
    }

    protected Text MaintenanceCosts {
        get {
            return maintenanceCosts;
        }

        set {
            maintenanceCosts = value;
        }
    }

    protected GameObject OpenStockContainer {
        get {
            return openStockContainer;
        }

        set {
            openStockContainer = value;
        }
    }

    protected Button OpenStockButton {
        get {
            return openStockButton;
        }

        set {
            openStockButton = value;
        }
    }

    protected GameObject CloseStockContainer {
        get {
            return closeStockContainer;
        }

        set {
            closeStockContainer = value;
        }
    }

    protected UiStockExchangeMembersView MembersView {
        get {
            return membersView;
        }
    }

    protected Text WorldGdpCoverageLabel {
        get {
            return worldGdpCoverageLabel;
        }
    }

    protected GameObject WorldGdpCoverageView {
        get {
            return worldGdpCoverageView;
        }
    }

    protected string FloatFormat {
        get {
            return string.Format("F{0}", floatPrecision);
        }
    }
    #endregion

    #region Public Methods
    public void UpdatePanel() {
        bool activeStock = HumanPlayerStock.IsStockExchangeOpen;

        CloseStockContainer.gameObject.SetActive(activeStock);
        IncomeView.gameObject.SetActive(activeStock);
        OpenStockContainer.gameObject.SetActive(!activeStock);
        RequiredProjectsView.gameObject.SetActive(!activeStock);
        ImplementationCostView.gameObject.SetActive(!activeStock);
        MonthlyCostsView.gameObject.SetActive(activeStock);

        if (!activeStock) { // Create Stock
            bool areMissingProjects = HandleMissingProjects();
            bool showCosts = !areMissingProjects;
            if (ImplementationCostView.activeSelf != showCosts) {
                ImplementationCostView.SetActive(showCosts);
            }
            if (showCosts) {
                HandleImplementationCosts(areMissingProjects);
            }           
        } else { // Income
            HandleIncome();
            this.WorldGdpCoverageLabel.text = string.Format(this.percentageFormat, 
                (HumanPlayerStock.GlobalStockExchangeValuePercentage * this.floatVisualisationMultiplier).ToString(FloatFormat));
        }
        
        HandleMaintenance();
    }

    public void OnMembersListChanged(PlayerStockExchange stockExchange) {
        if (this.gameObject != null && this.gameObject.activeInHierarchy) {
            if (stockExchange.IsStockExchangeOpen) {
                UpdatePanel();
            }
        }
    }

    public void OnStockExchangeListModified() {
        if (this.gameObject != null && this.gameObject.activeInHierarchy) {
            UpdatePanel();
        }
    }

    public virtual void OpenStock() {        
        this.CurrPopupDesc = UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(() => {
            HumanPlayerStock.OpenStockExchange(false, true);

            UpdatePanel();
            this.MembersView.UpdatePanel();
        }, null, LanguageManager.Instance.GetValue("STOCK_EXCHANGE"), LanguageManager.Instance.GetValue(this.openStockTitleKey), UiPopupSetupManager.PopupType.stockOpen, true, null);
    }

    public virtual void CloseStock() {
        this.CurrPopupDesc = UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(() => {
            HumanPlayerStock.CloseStockExchange(true);

            UpdatePanel();
            this.MembersView.UpdatePanel();
        }, null, LanguageManager.Instance.GetValue(this.closeStockTitleKey), string.Empty, UiPopupSetupManager.PopupType.stockClose, true, null);
    }

    public UiWindowsManager.PopupDescription CurrPopupDesc {
        get;
        private set;
    }
    #endregion

    #region Protected Methods
    protected virtual bool HandleMissingProjects() {
        List<string> missingProjects = HumanPlayerStock.GetListOfMissingProjects();
        bool areMissingProjects = missingProjects.Count > 0;

        RequiredProjectsView.gameObject.SetActive(areMissingProjects);
        if (areMissingProjects) {
            ClearProjects(missingProjects);
            FillMissingProjects(missingProjects);
        } else {
            ClearProjects(new List<string>());
        }

        return areMissingProjects;
    }

    protected void ClearProjects(List<string> projectsList) {
        for (int i = RequiredProjectsList.Count - 1; i >= 0; i--) {
            UiProjectSelector currentView = RequiredProjectsList[i];
            if (currentView != null) {
                Project currProject = currentView.CurrentProject;
                if (currProject != null) {
                    bool containsProject = projectsList.FindIndex((string currentString) => {
                        return currentString == currProject.Name;
                    }) >= 0;
                    if (!containsProject) {
                        Destroy(currentView.gameObject);
                        RequiredProjectsList.RemoveAt(i);
                    }
                } else {
                    Destroy(currentView.gameObject);
                    RequiredProjectsList.RemoveAt(i);
                }

            } else {
                RequiredProjectsList.RemoveAt(i);
            }
        }
    }

    protected void FillMissingProjects(List<string> projectsList) {
        ProgramManager ps = GlobalManager.Instance.programs;
        foreach (string projectId in projectsList) {
            UiProjectSelector projectView = GetProjectView(projectId);
            if (projectView == null) {
                Project project = ps.GetProjectFromName(projectId);
                projectView = Instantiate(MissingProjectsPrefab);
                projectView.transform.parent = requiredProjectsRoot.transform;
                projectView.transform.localScale = Vector3.one;
                if (projectView != null) {
                    projectView.LoadProject(project, UnityUiRoot.Instance.StockExchangeWindow, true);
                    RequiredProjectsList.Add(projectView);
                }
            }
        }
    }

    protected UiProjectSelector GetProjectView(string projectId) {
        UiProjectSelector view = RequiredProjectsList.Find((UiProjectSelector currentView) => {
            return currentView.CurrentProject != null && currentView.CurrentProject.Name == projectId;
        });
        return view;
    }

    protected virtual void HandleImplementationCosts(bool isMissingProjects) {
        StockExchangeManager sh = GlobalManager.Instance.StockExchange;
        ImplementationMoney.text = sh.ImplementationMoneyCost.ToString();
        ImplementationActionPoints.text = sh.ImplementationAPCost.ToString();

        ImplementationMoney.color = Color.white;
        ImplementationActionPoints.color = Color.white;
        OpenStockButton.targetGraphic.color = Color.white;
        OpenStockButton.enabled = true;

        if (!HumanPlayerStock.HaveResourcesToOpenStockExchange() || isMissingProjects) {
            if (HumanPlayerStock.Owner.Economy.Money.ParameterValue < sh.ImplementationMoneyCost) {
                ImplementationMoney.color = Color.red;
            }
            if (HumanPlayerStock.Owner.ActionPoints.ParameterValue < sh.ImplementationAPCost) {
                ImplementationActionPoints.color = Color.red;
            }
            OpenStockButton.targetGraphic.color = Color.gray;
            OpenStockButton.enabled = false;
        }
    }

    protected virtual void HandleIncome() {
        IncomeMoney.text = HumanPlayerStock.EstimatedMoneyIncome.ToString();
        IncomeScore.text = HumanPlayerStock.EstimatedScoreIncome.ToString();
    }

    protected virtual void HandleMaintenance() {
        StockExchangeManager sh = GlobalManager.Instance.StockExchange;
        MaintenanceCosts.text = sh.ActionPointsCosts.ToString();
    }
    #endregion

    #region Private Methods
    private void FixedUpdate() {
        if (HumanPlayerStock != null && HumanPlayerStock.IsStockExchangeOpen) {
            HandleIncome();
        }
    }

    private void OnEnable() {
        if (GlobalManager.Instance != null && GlobalManager.Instance.Player != null) {
            PlayerStockExchange stock = GlobalManager.Instance.Player.Economy.StockExchange;
            stock.ManageStockExchangeListeners(this, true);
            stock.StockManager.ManageStockExchangeListeners(this, true);
        }
    }
    #endregion
}
