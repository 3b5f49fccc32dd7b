/*
 * Defines the battle step base class and its subclasses, each turning one battle event and its
 * integer arguments into field, UI or tutorial actions. A step runs in this order: Check says
 * whether it can start, and Execute starts it and sets Running or Finish. After that, Run is
 * polled while the step is running until Finish is set. Many steps record Time.time in Execute and
 * finish once a duration has passed; that duration is often returned by the field or animation
 * call. The card-movement steps also wait until Battle.showCard clears, and the guide steps wait
 * while the tutorial manager's current item is of a given type.
 */
using UnityEngine;

/// <summary>
/// Base step; isActive picks the player's own side when true and the opponent otherwise, and each
/// subclass reads args by position.
/// </summary>
public class BattleStep
{
    public enum Step
    {
        FIGHTSTART,
        WAITPUT,
        STARTROUND,
        WAITDROP,
        WAITROUND,
        ACCOMPLETE,
        GETCARD,
        PUTCARD,
        SWAPCARD,
        DELCARD,
        DROPCARD,
        RETURNCARD,
        ENTERFIELD,
        FIRE,
        ATTACK,
        SETHP,
        SETEXTDEF,
        SETEXTATK,
        SFX,
        SHOWCARD,
        EXESKILL,
        RECOVERCARD,
        FETCHCARD,
		REVIVALCARD,
        ANTIBIONT,
        GIVEUP,
        SAYDIALOG,
        GUIDEPREFIGHT,
        GUIDEDELCARD,
        GUIDESETEXTRADEF,
        GUIDEDEAD,
        GUIDEHERODETAIL,
        WAITPUTOTHER,
        REVERSECARD,
    }

    public Step step;
    public bool isActive;
    public int[] args;
    public BattleStep(bool arg1, int[] arg2)
    {
        isActive = arg1;
        args = arg2;
        Running = false;
    }

    public bool Finish { get; internal set; }

    public bool Running { get; internal set; }

    /// <summary>
    /// The base Check returns false, so a step that does not override it never starts.
    /// </summary>
    public virtual bool Check()
    {
        return false;
    }

    public virtual void Execute()
    {
    }

    public virtual void Run()
    {        
    }

    /// <summary>
    /// Ends only a step that has started running; a step that was never executed stays unfinished.
    /// </summary>
    public virtual void Terminate()
    {
        if (Running)
        {
            Finish = true;
        }
    }

    /// <summary>
    /// The next step is chosen by the Battle singleton.
    /// </summary>
    public BattleStep GetNext()
    {
        Battle battle = Battle.Instance;
        return battle.GetNextStep(this);
    }
}

public class BattleStepAccomplete : BattleStep
{

    public BattleStepAccomplete(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.ACCOMPLETE;
    }

    public override bool Check()
    {
        return true;
    }

    /// <summary>
    /// Finishes in one call; in watch mode it also terminates the battle log, which clears all
    /// recorded rounds.
    /// </summary>
    public override void Execute()
    {
        Battle.Instance.battle2D.CompleteBattle();
        if (Battle.Instance.watchMode)
        {
            BattleLog.Instance.Terminate();
        }
        Finish = true;
    }
}


public class BattleStepAntiBiont : BattleStep
{
    /// <summary>
    /// Used both to test whether the achievement is done and to look up the tutorial step to run.
    /// </summary>
    static int achievementId = 11;
	public BattleStepAntiBiont(bool active, int[] arg) : base(active, arg)
	{
		this.step = Step.ANTIBIONT;
	}

	public override bool Check()
	{
		return true;
	}

    /// <summary>
    /// Passes only in PVE, when FieldId exceeds PlayerData.Stage, when the first tutorial block
    /// check is false and the second true, and when the achievement is not finished.
    /// </summary>
    bool CheckCondition()
    {
        if (!Battle.Instance.IsPVE)
        {
            return false;
        }
        if (Battle.Instance.FieldId <= PlayerData.Stage)
        {
            return false;
        }
        if ((BootcampMgr.Instance.CheckBlockById(10030, true)))
        {
            return false;
        }
        if (!BootcampMgr.Instance.CheckBlockById(10031, true))
        {
            return false;
        }
        if (AchievementMgr.Instance.HasFinishedById(achievementId))
        {
            return false;
        }
        return true;
    }
	/// <summary>
	/// If the conditions fail, the step finishes at once; otherwise it runs the achievement's
	/// tutorial step and stays running until Run sees the achievement finished.
	/// </summary>
	public override void Execute()
	{
        if (CheckCondition())
        {
            Achievement temp = AchievementMgr.Instance.GetItemById(achievementId);
            BootcampStep bootcamp = BootcampStepMgr.Instance.GetItemById(temp.Config.BootcampStep);
            bootcamp.Execute();
            Running = true;
        }
        if (!Running)
        {
            Finish = true;
        }
	}

	public override void Run()
	{
        if (AchievementMgr.Instance.HasFinishedById(achievementId))
        {
            Finish = true;
        }
	}
}

public class BattleStepAttack : BattleStep
{
    float timeExeute;
    float duration = BattleField.ATTACK_TOTAL_TIME;
	public BattleStepAttack(bool active, int[] arg) : base(active, arg)
	{
		this.step = Step.ATTACK;
	}

	/// <summary>
	/// Returns false until heroes are on the field, which holds the step back.
	/// </summary>
	public override bool Check()
	{
        BattleField battleField = Battle.Instance.battleField;
        return battleField.IsHerosOnField();
	}

	public override void Execute()
	{        
        // The returned animation length replaces the default duration; args[5] equal to 1 becomes
        // true, and any other value becomes false.
        duration = Battle.Instance.battleField.Attack(
            isActive,
            args[0],
            args[1],
            args[2],
            args[3],
            args[4],
            (args[5] == 1) 
        );
        timeExeute = Time.time;
        Running = true;
	}

	public override void Run()
	{
        if(Time.time - timeExeute > duration)
        {
            Finish = true;
        }        
	}
}

public class BattleStepDelCard : BattleStep
{
    float timeExeute;
    float duration;
	public BattleStepDelCard(bool active, int[] arg) : base(active, arg)
	{
		this.step = Step.DELCARD;
	}

	public override bool Check()
	{
		return true;
	}

	public override void Execute()
	{
        timeExeute = Time.time;
        Running = true;
        // DelCard returns how long to wait before the step finishes.
        duration = Battle.Instance.battleField.DelCard(isActive, args[0]);        
        Battle.Instance.battle3D.HideWaiting();
	}

	public override void Run()
	{		
        if(Time.time - timeExeute > duration)
        {
            Finish = true;
        }
	}
}

public class BattleStepDropCard : BattleStep
{
    float executeTm;
    float duration = 0.2f;
    public BattleStepDropCard(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.DROPCARD;
    }

    public override bool Check()
    {
        return true;
    }

    /// <summary>
    /// On the own side, an open drop panel handles the card and the early return skips
    /// battle2D.DropCard. On the opponent side, the waiting indicator is hidden first.
    /// </summary>
    public override void Execute()
    {
        executeTm = Time.time;
        Running = true;
        if (isActive)
        {
            BattleDropCardPanel g = GameObject.FindObjectOfType<BattleDropCardPanel>();
            if (g != null)
            {
                g.DropCard(args[0]);
                return;
            }
        }
        else
        {
            Battle.Instance.battle3D.HideWaiting();
        }
        Battle.Instance.battle2D.DropCard(isActive, args[0]);
    }

    /// <summary>
    /// Checks showCard once every 0.2 seconds, resetting the timer after each check; with Execute
    /// at 10.0, a Run at 10.1 returns and one at 10.25 checks.
    /// </summary>
    public override void Run()
    {
        if(executeTm + duration > Time.time)
        {
            return;
        }

        if(!Battle.Instance.showCard)
        {
            Finish = true;
        }
        executeTm = Time.time;
    }

}

public class BattleStepEnterField : BattleStep
{
    float timeExeute;
    public BattleStepEnterField(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.ENTERFIELD;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        Battle.Instance.battle3D.HideWaiting();
        timeExeute = Time.time;
        Running = true;
        Battle battle = Battle.Instance;
        BattleMain battle2D = battle.battle2D;
        BattleField battleField = battle.battleField;

        BattleCardSlotPanel slotPanel = battle2D.ownSlotPanel;
        BattleCardHandPanel handPanel = battle2D.ownCardHandPanel;
        // Slot numbers from 1 upward are mapped by slotToIndex into the own card id array. A slot
        // whose id is 0 but still holds a shortcut has its card moved back to hand, with dragging
        // disabled and its cost refunded, and the field part for that slot is updated.
        int[] slots = battle2D.roundPanel.GetCardIds(true);
        for (int i = 1; i < slots.Length; ++i)
        {
            int index = UIShortcutContainerCardBattleRecord.slotToIndex[i];
            int cardId = slots[index];
            UIShortcutCardBattle shortcut = slotPanel.GetShortcutBySlot(i);
            if (cardId == 0 && shortcut != null)
            {
                handPanel.AddHandCard(shortcut);
                shortcut.EnableDrag(false);
                battle2D.OwnCardSetCost += shortcut.Cost;
                switch (i)
                {
                    case 2: battleField.HeroBackToCard(true); break;
                    case 4: battleField.MagicBackToCard(true); break;
                    case 1: battleField.UpdateSupport(true); break;
                    case 3: battleField.UpdateEquipment(true); break;
                }
            }
        }
    }

    /// <summary>
    /// Finishes a fixed 1 second after Execute.
    /// </summary>
    public override void Run()
    {
        if(Time.time - timeExeute > 1.0f)
        {
            Finish = true;
        }
    }
}

public class BattleStepExecuteSkill : BattleStep
{
    float executeTm;
    float duration = 1.5f;
    public BattleStepExecuteSkill(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.EXESKILL;        
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        // The skill call returns the wait time, which replaces the 1.5 second default.
        duration = Battle.Instance.battleField.ExecuteSkill(isActive, args[0], args[1], args[2], args[3]);
        Running = true;
        executeTm = Time.time;
    }

    public override void Run()
    {
        if(executeTm + duration > Time.time)
        {
            return;
        }
        Finish = true;
    }

}

public class BattleStepFetchCard : BattleStep
{
    float executeTm;
    float duration = 0.2f;
    public BattleStepFetchCard(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.FETCHCARD;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        int cardId = args[0];
        Battle.Instance.battle3D.FetchCard(isActive, cardId);
        executeTm = Time.time;
        Running = true;
    }

    /// <summary>
    /// Uses the same polling as the drop step: every 0.2 seconds it finishes if no card is being
    /// shown.
    /// </summary>
    public override void Run()
    {
        if (executeTm + duration > Time.time)
        {
            return;
        }
        if (!Battle.Instance.showCard)
        {
            Finish = true;
        }
        executeTm = Time.time;
    }
}

public class BattleStepFightStart : BattleStep
{
    float executeTm;
    float duration;
    public BattleStepFightStart(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.FIGHTSTART;
    }

    /// <summary>
    /// Holds the step until the scene has loaded.
    /// </summary>
    public override bool Check()
    {
        if (!Battle.Instance.sceneLoaded)
        {
            return false;
        }
        return true;
    }

    public override void Execute()
    {
        Battle.Instance.battle2D.FightStart();
        // In this mode the duration is the largest of the three panel-enter times, starting from
        // 0; for example 0.5, 1.2 and 0.8 give 1.2. Portraits for both sides are also built. Other
        // modes pass args[0] and args[1] to battle3D.FightStart.
        if (Battle.Instance.ModeId == 6)
        {
            float tmpDuration;
            tmpDuration = Battle.Instance.battle3D.SourcePanelEnter();
            if (tmpDuration > duration)
            {
                duration = tmpDuration;
            }

            tmpDuration = Battle.Instance.battle3D.RecordPanelEnter();
            if (tmpDuration > duration)
            {
                duration = tmpDuration;
            }

            tmpDuration = Battle.Instance.battle3D.HandPanelEnter();
            if (tmpDuration > duration)
            {
                duration = tmpDuration;
            }

            Battle.Instance.TweenColorFadeOut();
            updatePlayerInfoPanel(true);
            updatePlayerInfoPanel(false);
        }
        else
        {
            Battle.Instance.battle3D.FightStart(args[0], args[1]);
        }
        Running = true;
        executeTm = Time.time;
    }

    /// <summary>
    /// Waits while a BattleVsMain object exists, then in mode 6 until the duration has passed; on
    /// finishing in watch mode it replays the current round's comments.
    /// </summary>
    public override void Run()
    {
        BattleVsMain battleVS = GameObject.FindObjectOfType<BattleVsMain>();
        if (battleVS != null )
        {
            return;
        }

        if (Battle.Instance.ModeId == 6 && executeTm + duration > Time.time)
        {
            return;
        }
        Finish = true;

        if (Battle.Instance.watchMode)
        {
            BattleLog.Instance.PlaybackReview();
        }
    }

    /// <summary>
    /// Adds a portrait button under the side's grid, sets its sprite from that side's PlayerInfo,
    /// makes it clickable and starts the info panel.
    /// </summary>
    void updatePlayerInfoPanel(bool isActive)
    {
        var prefabBattle_Portrait = Resources.Load<GameObject>("Prefabs/UI/Battle/Battle_Portrait");
        BattlePlayerInfoPanel infoPanel = Battle.Instance.battle3D.GetPlayerInfo(isActive);
        GameObject bth = NGUITools.AddChild(infoPanel.gridPortrait.gameObject, prefabBattle_Portrait);
        PlayerInfo btlInfo = Battle.Instance.ownInfo;
        if (!isActive)
        {
            btlInfo = Battle.Instance.oppInfo;
        }
        bth.tag = "OwnPortrait";
        bth.GetComponent<UISprite>().spriteName = btlInfo.PhotoPath;
        bth.GetComponent<UIButton>().normalSprite = btlInfo.PhotoPath;
        UIButtonScale bs = NGUITools.AddMissingComponent<UIButtonScale>(bth);
        bs.pressed = new Vector3(0.95f, 0.95f, 0.95f);
        infoPanel.SpritePortrait = bth.GetComponent<UIButton>();
        infoPanel.EnablePortraitClick();

        infoPanel.FightStart(0);
    }
}

public class BattleStepFire : BattleStep
{
    float timeExeute;
    float duration = 5f;
    public BattleStepFire(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.FIRE;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        // The arguments are passed out of order (0, 5, 1, 2, 6, 3, 4, 7), so args needs at least
        // eight entries.
        duration = Battle.Instance.battleField.Fire (
            isActive,
            args[0],
            args[5],
            args[1],
            args[2],
            args[6],
            args[3],
            args[4],
            args[7]
        );
        timeExeute = Time.time;
        Running = true;
        Battle.Instance.battle3D.HideWaiting();
    }

    public override void Run()
    {
        if (Time.time - timeExeute > duration)
        {
            Finish = true;
        }
    }
}

public class BattleStepGetCard : BattleStep
{
    float executeTm;
    float duration;
    public BattleStepGetCard(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.GETCARD;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        int cardId = args[0];
        Battle battle = Battle.Instance;
        battle.GetCard(isActive, cardId);
        executeTm = Time.time;
        Running = true;

        // An opponent draw before any swap has no wait. Otherwise the wait is 0.8 seconds for the
        // own side and 0.5 for the opponent. An own draw while the swap panel is committed waits
        // 2.0 seconds and appends the card id to strSwapCard.
        if (!Battle.Instance.swappedCard && !isActive)
        {
            duration = 0;
        }
        else
        {
            duration = isActive ? 0.8f : 0.5f;   //@hack for battle 3d card

            BattleSwapCardPanel g = GameObject.FindObjectOfType<BattleSwapCardPanel>();
            if (isActive && g != null && g.IsCommit)
            {
                duration *= 2.5f;
                battle.strSwapCard = string.Format("{0}RealGetCard:{1},", battle.strSwapCard, cardId);
            }
        }
    }

    public override void Run()
    {
        if (Time.time - executeTm > duration)
        {
            Finish = true;
        }
    }
}

public class BattleStepGiveUp : BattleStep
{
    public BattleStepGiveUp(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.GIVEUP;
    }

    public override bool Check()
    {
        return true;
    }

    /// <summary>
    /// Finishes immediately with no action.
    /// </summary>
    public override void Execute()
    {
        Finish = true;
    }
}

public class BattleStepGuideDead : BattleStep
{
	public BattleStepGuideDead(bool active, int[] arg) : base(active, arg)
	{
		GLog.Log ("<color=yellow>BattleStepGuideDead " + active + " " + arg + "</color>");
		this.step = Step.GUIDEDEAD;
	}

	public override bool Check()
	{
		return true;
	}

	/// <summary>
	/// With args, runs only tutorial step args[0], and only if its condition holds, it is active,
	/// not yet executed and of the dead type. Without args, it runs every step that meets those
	/// tests. Running is set if any of them reports Executed; otherwise the step finishes at once.
	/// </summary>
	public override void Execute()
	{
		if (args != null) {
			int guideStepId = args[0];
			BootcampStep bootCamp = BootcampStepMgr.Instance.GetItemById(guideStepId);
			if (bootCamp.CheckCondition() && bootCamp.IsActive && !bootCamp.Executed && bootCamp is BootcampStepDead)
			{
				bootCamp.Execute();
                Running |= bootCamp.Executed;
			}
		} else {
			BootcampStepMgr all = BootcampStepMgr.Instance;
			foreach (BootcampStep it in all.Data) {
				if (it.CheckCondition() && it.IsActive && !it.Executed && it is BootcampStepDead) {
					it.Execute();
                    Running |= it.Executed;
				}
			}
		}

		if (!Running) {
			Finish = true;
		}
	}

	/// <summary>
	/// Stays running while the tutorial manager's current item is a dead-type step.
	/// </summary>
	public override void Run()
	{
		BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp != null && bootCamp is BootcampStepDead)
        {
            return;
        }
        Finish = true;        
	}
}

public class BattleStepGuideDelCard : BattleStep
{
	public BattleStepGuideDelCard(bool active, int[] arg) : base(active, arg)
	{
		this.step = Step.GUIDEDELCARD;
	}

	public override bool Check()
	{
		return true;
	}

	/// <summary>
	/// Runs all pending tutorial steps, then waits only if the current one is a drop-card step.
	/// </summary>
	public override void Execute()
	{
		BootcampStepMgr.Instance.ExecuteAll();
		BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp != null && bootCamp is BootcampStepDropCard)
        {
            Running = true;
        }
        else
        {
            Finish = true;            
        }
	}

	public override void Run()
	{
		BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp != null && bootCamp is BootcampStepDropCard)
        {
            return;
        }
        Finish = true;
    }
}

public class BattleStepGuideHeroDetail : BattleStep
{
    public BattleStepGuideHeroDetail(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.GUIDEHERODETAIL;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        BootcampStepMgr.Instance.ExecuteAll();
        BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp != null && bootCamp is BootcampStepHeroDetail)
        {
            Running = true;
        }
        else
        {
            Finish = true;
        }
    }

    /// <summary>
    /// Besides the hero-detail tutorial step, it also waits while a CardDetail object is open.
    /// </summary>
    public override void Run()
    {
        BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp != null && bootCamp is BootcampStepHeroDetail)
        {
            return;
        }

        CardDetail cardDetail = GameObject.FindObjectOfType<CardDetail>();
        if (cardDetail != null)
        {
            return;
        }

        Finish = true;
    }
}

public class BattleStepGuidePreFight : BattleStep
{
	public BattleStepGuidePreFight(bool active, int[] arg) : base(active, arg)
	{
		GLog.Log ("<color=yellow>BattleStepGuidePreFight " + active + " " + arg + "</color>");
		this.step = Step.GUIDEPREFIGHT;
	}

	public override bool Check()
	{
		return true;
	}

	/// <summary>
	/// Follows the same selection as the dead guide step, but for pre-fight tutorial steps.
	/// </summary>
	public override void Execute()
	{
		if (args != null) {
			int guideStepId = args[0];
            BootcampStep bootCamp = BootcampStepMgr.Instance.GetItemById(guideStepId);
			if (bootCamp.CheckCondition() && bootCamp.IsActive && !bootCamp.Executed && bootCamp is BootcampStepPreFight)
			{
				bootCamp.Execute();
                Running |= bootCamp.Executed;
			}
		} else {
			BootcampStepMgr all = BootcampStepMgr.Instance;
			foreach (BootcampStep it in all.Data) {
                if (it.CheckCondition() && it.IsActive && !it.Executed && it is BootcampStepPreFight)
				{
					it.Execute();
                    Running |= it.Executed;
				}
			}
		}

		if (!Running) {
			Finish = true;
		}
	}

	public override void Run()
	{
		BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp != null && bootCamp is BootcampStepPreFight)
        {
            return;
        }
        Finish = true;
	}
}

public class BattleStepGuideSetExtDef : BattleStep
{
	public BattleStepGuideSetExtDef(bool active, int[] arg) : base(active, arg)
	{
		this.step = Step.GUIDESETEXTRADEF;
	}

	public override bool Check()
	{
		return true;
	}

	/// <summary>
	/// Runs all pending tutorial steps and waits while the current one is a set-extra-defence step.
	/// </summary>
	public override void Execute()
	{
		BootcampStepMgr.Instance.ExecuteAll();
		BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp != null && bootCamp is BootcampStepSetExtraDef)
        {
            Running = true;
        }
        else
        {
            Finish = true;            
        }
	}

	public override void Run()
	{
		BootcampStep bootCamp = BootcampStepMgr.Instance.GetExecutedItem();
        if (bootCamp  != null && bootCamp is BootcampStepSetExtraDef)
        {
            return;
        }
        Finish = true;
	}
}

public class BattleStepPutCard : BattleStep
{
    float timeExecute;
    float duration = 30;
    public BattleStepPutCard(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.PUTCARD;
    }

    public override bool Check()
    {
        return true;
    }

    /// <summary>
    /// args[0] is the slot and args[1] the card id. On the own side, a valid card goes into
    /// history; if the slot is empty, the matching hand card moves into it and its cost is
    /// deducted. The step then finishes at once and the current tutorial step is skipped. For the
    /// opponent, the card is placed and the step keeps running.
    /// </summary>
    public override void Execute()
    {
        timeExecute = Time.time;
        Battle battle = Battle.Instance;
        BattleMain battle2D = battle.battle2D;
        BattleAniMain battle3D = battle.battle3D;

        int slot = args[0];
        int cardId = args[1];
        if (isActive)
        {
            if(GameConfig.Prop.IsValidCardId(cardId))
            {
                battle2D.AddHistory(true, cardId, slot);
            }
            UIShortcutCardBattle shortcut = battle2D.ownSlotPanel.GetShortcutBySlot(slot);
            if (shortcut == null)
            {
                shortcut = battle2D.ownCardHandPanel.GetShortcutByCardId(cardId, false);
                if (shortcut != null)
                {
                    battle2D.ownCardHandPanel.RemoveHandCard(shortcut);
                    battle2D.ownSlotPanel.PutCard(slot, shortcut);
                    battle2D.OwnCardSetCost -= shortcut.Cost;
                }
            }
            Finish = true;
            BootcampStep bootStep = BootcampStepMgr.Instance.GetExecutedItem();
            if (bootStep != null)
            {
                bootStep.Skip();
            }
        }
        else
        {            
            battle3D.HideWaiting();
            battle2D.PutOppCard(slot, cardId);           
            Running = true;
        }
    }

    /// <summary>
    /// Run ends the step only after 30 seconds; ending it sooner needs Terminate, which finishes a
    /// running step.
    /// </summary>
    public override void Run()
    {
        if(Time.time - timeExecute > duration)
        {
            GLog.Error("putCard step finished in 30s anyway.");
            Finish = true;
        }
    }
}

public class BattleStepRecoverCard : BattleStep
{
    float executeTm;
    float duration = 0.2f;
    public BattleStepRecoverCard(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.RECOVERCARD;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        int cardId = args[0];
        Battle.Instance.battle3D.RecoverCard(isActive, cardId);
        executeTm = Time.time;
        Running = true;
    }

    /// <summary>
    /// Uses the same 0.2 second polling on showCard as the drop and fetch steps.
    /// </summary>
    public override void Run()
    {
        if (executeTm + duration > Time.time)
        {
            return;
        }
        if (!Battle.Instance.showCard)
        {
            Finish = true;
        }
        executeTm = Time.time;
    }
}

public class BattleStepReturnCard : BattleStep
{
    float executeTm;
    UIShortcutCardBattle shortcut;
    float duration = 0.2f;
    public BattleStepReturnCard(bool active, int[] arg) : base(active, arg)
    {
        this.step = Step.RETURNCARD;
    }

    public override bool Check()
    {
        return true;
    }

    /// <summary>
    /// args[0] is the slot, looked up on the side given by isActive. An empty slot finishes the
    /// step at once. Otherwise the card's cost is refunded to that side, the put-back card is shown
    /// and the field part for the slot is updated.
    /// </summary>
    public override void Execute()
    {
        int slot = args[0];
        BattleMain battleMain = Battle.Instance.battle2D;
        BattleAniMain battleAni = Battle.Instance.battle3D;

        if (isActive)
        {
            shortcut = battleMain.ownSlotPanel.GetShortcutBySlot(slot);
        }
        else
        {
            shortcut = battleMain.oppSlotPanel.GetShortcutBySlot(slot);
        }

        if (shortcut == null)
        {
            Finish = true;
            executeTm = Time.time;
            Running = true;
            return;
        }

        BattleField battleField = Battle.Instance.battleField;
        if (isActive)
        {
            battleMain.OwnCardSetCost += shortcut.Cost;
        }
        else
        {
            battleMain.OppCardSetCost += shortcut.Cost;
        }
        switch (slot)
        {
            case 2:
                battleField.HeroBackToCard(isActive);
                battleAni.ShowCard(shortcut, BattleAniMain.PUT_BACK_SHOW_CARD);
                break;
            case 4:
                battleField.MagicBackToCard(isActive);
                battleAni.ShowCard(shortcut, BattleAniMain.PUT_BACK_SHOW_CARD); break;
            case 1:
                battleAni.ShowCard(shortcut, BattleAniMain.PUT_BACK_SHOW_CARD);
                battleField.UpdateSupport(isActive); break;
            case 3:
                battleAni.ShowCard(shortcut, BattleAniMain.PUT_BACK_SHOW_CARD);
                battleField.UpdateEquipment(isActive); break;
        }
        executeTm = Time.time;
        Running = true;
    }

    public override void Run()
    {
        if(executeTm + duration > Time.time)
        {
            return;
        }
        executeTm = Time.time;
        if(!Battle.Instance.showCard)
        {
            Finish = true;
        }
    }
}
