/*
 * Runs the top-level game screens as a finite state machine. FSMGameState subclasses supply a
 * StateType and the OnEnter, OnExit and Update hooks. FSMGameStateSystem keeps at most one state
 * per type, tracks the current one, and holds a stack of types so a screen can be returned to
 * later. StateManager builds the system in Start and registers twelve states. The first of these,
 * main menu, becomes current without OnEnter, and the immediate change to the logo state then runs
 * main menu's OnExit and the logo's OnEnter. StateManager's Update forwards to the current state
 * each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class FSMGameState
{
    #region Member Fields

	/// <summary>
	/// Set by AddState, so each state can reach the system that owns it.
	/// </summary>
	public FSMGameStateSystem fsmSys;
	protected GAMESTATETYPE stateType;
    #endregion



	protected FSMGameState()
	{
	}

    #region Properties

	public GAMESTATETYPE StateType { get { return stateType; } }
	#endregion

    #region State Methods

	public virtual void OnEnter()
	{
	}

	public virtual void OnExit()
	{
	}

	public abstract void Update();
    #endregion
}


public class FSMGameStateSystem
{
    #region Member Fields

	private List<FSMGameState> states; 
	private Stack<GAMESTATETYPE> gameStateStack;

	private GAMESTATETYPE currentStateType;
	private FSMGameState currentState;
    #endregion

    #region Constructors

	public FSMGameStateSystem()
	{
		this.states = new List<FSMGameState>();
		this.gameStateStack = new Stack<GAMESTATETYPE>();
	}
    #endregion

    #region Properties

	public GAMESTATETYPE CurrentStateType
	{
		get { return this.currentStateType; }
	}

	public FSMGameState CurrentState
	{
		get { return this.currentState; }
	}
    #endregion

    #region Public Methods

	public void AddState(FSMGameState _state)
	{
        // The first state added becomes the current state
		if (this.states.Count == 0)
		{
			// The first state becomes current without its OnEnter being called, and it skips the
			// duplicate check because the list is empty.
			this.states.Add(_state);
			_state.fsmSys = this;
			this.currentState = _state;
			this.currentStateType = _state.StateType;
			return;
		}

        // First, check if there is any state already added with stateType passed
		foreach (FSMGameState s in this.states)
		{
			if (s.StateType == _state.StateType)
			{
				Debug.LogError("FSM ERROR: Impossible to add state " + _state.StateType + 
				               " because state has already been added");
				return;
			}
		}
		
        // Do the work of adding the state into the List and linking it with the parentFSM
		_state.fsmSys = this;
		this.states.Add(_state);
	}

	public void DeleteState(GAMESTATETYPE _stateType)
	{
        // Check for NullState before deleting
		if (_stateType == GAMESTATETYPE.NullStateType)
		{
			Debug.LogError("FSM ERROR: NullStateID is not allowed for a real state");
			return;
		}

        // Search the List of states and remove it
		foreach (FSMGameState s in this.states)
		{
			if (s.StateType == _stateType)
			{
				// Removing inside the foreach works only because the method returns at once.
				// Deleting the current state leaves currentState still pointing to it.
				this.states.Remove(s);
				return;
			}
		}

        // If not found, the state ID was not found into the List
		Debug.LogError("FSM ERROR: Impossible to delete state " + _stateType +
					   ". It was not on the list of states");
	}

	/// <summary>
	/// Even when the target is the current state, this runs OnExit and then OnEnter again. For an
	/// unknown type it only logs the error and leaves the current state unchanged.
	/// </summary>
	public void ChangeState(GAMESTATETYPE _stateType)
	{
		foreach (FSMGameState s in this.states)
		{
			if (s.StateType == _stateType)
			{
				this.currentState.OnExit();
				this.currentStateType = _stateType;
				this.currentState = s;
				this.currentState.OnEnter();
				return;
			}
		}
		Debug.LogError(_stateType + " does not exist.");
	}

	public void PushState()
	{
		// Saves the current type so a later PopState can return to it.
		this.gameStateStack.Push(this.currentStateType);
	}
		
	public void PushState(GAMESTATETYPE _gameStateType)
	{
		foreach (FSMGameState s in states)
		{
			if (s.StateType == _gameStateType){
				this.gameStateStack.Push(_gameStateType);
				return;
			}

		}
		Debug.LogError(_gameStateType + "does not exist. Can not push to stack.");
	}

	public void PopState()
	{
		// Needs an earlier push, because Stack.Pop throws InvalidOperationException when the stack
		// is empty. The popped type then goes through ChangeState, so the exit and enter hooks
		// run.
		GAMESTATETYPE gameStateTypeInStack = this.gameStateStack.Pop();
		this.ChangeState(gameStateTypeInStack);
	}

	public FSMGameState GetState(GAMESTATETYPE _stateType)
	{
		foreach (FSMGameState s in this.states)
		{
			if (s.StateType == _stateType){
				return s;
			}
		}
		// Callers get null for a type that was never added or has been deleted.
		return null;
	}

	public void Update()
	{
		// Needs at least one state to have been added; otherwise CurrentState is null.
		CurrentState.Update();
	}
    #endregion
}


public class StateManager : UnitySingletonPersistent<StateManager>
{
	/// <summary>
	/// Stays null until Start runs, so Update and ChangeState depend on Start having run.
	/// </summary>
	FSMGameStateSystem fsmGameStateSys;

	public void Init()
	{
	}

	void Start()
	{
		fsmGameStateSys = new FSMGameStateSystem();
		fsmGameStateSys.AddState(new GameStateMainMenu());
		fsmGameStateSys.AddState(new GameStateChangePlayer());
		fsmGameStateSys.AddState(new GameStateNewPlayer());
		fsmGameStateSys.AddState(new GameStatePlayLevel());
		fsmGameStateSys.AddState(new GameStateOptions());
		fsmGameStateSys.AddState(new GameStateGiftShop());
		fsmGameStateSys.AddState(new GameStateConfirm());
		fsmGameStateSys.AddState(new GameStateShowMessage());
		fsmGameStateSys.AddState(new GameStateLogo());
		fsmGameStateSys.AddState(new GameStateMap());
		fsmGameStateSys.AddState(new GameStateThankYou());
		fsmGameStateSys.AddState(new GameStateTutorial());
		fsmGameStateSys.ChangeState(GAMESTATETYPE.GameStateLogo);
	}

	public FSMGameStateSystem GetGameStateSystem()
	{
		return fsmGameStateSys;
	}

	void Update()
	{
		fsmGameStateSys.Update();
	}

	public void ChangeState(GAMESTATETYPE _stateType)
	{
		fsmGameStateSys.ChangeState(_stateType);
	}
}
