/// <summary>
/// Side notification for a program being implemented; its action cancels that program. When the
/// program targets another player, the notification shows that player's flag. For riot-support spy
/// programs against a block member, the sprite shows the block leader's flag instead. It expires
/// when the program is gone, leaves the implementing state, or asks for its notification to be
/// removed.
/// </summary>
public class ProgramNotification : GameNotification
{
    private ProgramInProcess currentProgram;

    public ProgramNotification(ProgramInProcess currentProgram, GameNotificationCategory category) 
        : base(GameNotificationType.SIDE_NOTIFICATION, category, IconNotificationType.PROGRAM_PROCESS)
    {
        this.currentProgram = currentProgram;
        NotificationAction = new CancelProgramAction(CurrentProgram);

        if (CurrentProgram.OtherPlayer != null)
        {
            TargetIcon = CurrentProgram.OtherPlayer.Country.flagTex;
            TargetSprite = CurrentProgram.OtherPlayer.Country.flagSprite;
            if(CurrentProgram.CurrentProgram.Type == Program.ProgramType.spySupportRiot && CurrentProgram.OtherPlayer.MemberOfBlock != null)
            {
                // Only the sprite is switched; TargetIcon keeps the target country's own texture.
                TargetSprite = CurrentProgram.OtherPlayer.MemberOfBlock.Leader.Country.flagSprite;
            } 
        }
    }

    public ProgramInProcess CurrentProgram
    {
        get { return currentProgram; }
    }


    public UnityEngine.Texture      ProgramIcon  { get { return CurrentProgram.CurrentProgram.Icon; } }

    public UnityEngine.Texture      TargetIcon { get; set; }
    public UnityEngine.Sprite       ProgramSprite  { get { return CurrentProgram.CurrentProgram.IconSprite; } }

    public UnityEngine.Sprite       TargetSprite { get; private set; }

    public override void UpdateState()
    {         
        HasExpired = CurrentProgram == null || CurrentProgram.State != Program.ProgramState.Inplementing || CurrentProgram.RemoveNotification;
    }
}
