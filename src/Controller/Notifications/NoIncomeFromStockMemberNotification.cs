/// <summary>
/// Notification to show when stockMmeber income are lesst then 0 stockMember
/// </summary>
public class NoIncomeFromStockMemberNotification : GameNotification
{
    public NoIncomeFromStockMemberNotification(StockExchangeMember member) 
        : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.INTERNAL_INFO, IconNotificationType.STOCK_EXCHANGE_NO_MEMBER_INCOME)
    {
        StockMember = member;
        // The target player is taken from the member once, at creation.
        TargetPlayer = StockMember.PlayerMember;
        NotificationAction = new NoIncomeFromStockMemberAction();
    }

    public StockExchangeMember StockMember { get; private set; }

    public override void UpdateState()
    {
        // Expires when the member or its player is gone, the member's slot is empty, or income
        // turns positive; zero income still counts as no income.
        HasExpired = StockMember == null || StockMember.PlayerMember == null ||StockMember.PlayerMember.NoneExist ||
            StockMember.MemberSlot.CurrentMember == null || StockMember.IncomeFromMember > 0;
    }


    public class NoIncomeFromStockMemberAction : BaseAction
    {
        public NoIncomeFromStockMemberAction()
        {
        }

        public override void Execute()
        {
            // Opens the stock exchange window only when it is hidden; the action does not refer to
            // the particular member.
            UiStockExchangeWindow window = UnityUiRoot.Instance.StockExchangeWindow;
            if (!window.IsWindowVisible)
            {
                window.Show();
            }
        }
    }
}
