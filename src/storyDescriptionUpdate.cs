/*
 * Saves a story description message once, when the chosen trigger fires. The trigger can be the
 * player entering or leaving this trigger, the object being enabled or disabled, or another script
 * calling callEvent. Every handler returns early once used is set or the component is off, and
 * only the handler matching triggerType calls doEvent.
 */
using UnityEngine;

public class storyDescriptionUpdate : MonoBehaviour
{
    public enum storyUpdateTrigger
    {
        onEnter,
        onExit,
        onEnable,
        onDisable,
        onCallEvent
    }

    public storyUpdateTrigger triggerType;
    public string message;
    public int storyId;
    private bool used;
    public bool disableFromStory = true;

    void Awake()
    {
        // Components for story steps older than the current storyManager.storyId are switched off
        // and marked used at load, so they never save anything.
        if ( disableFromStory && storyId < storyManager.storyId )
        {
            used = true;
            this.enabled = false;
            return;
        }
    }

    void OnEnable()
    {
        if ( !this.enabled || used )
        {
            return;
        }

        if ( triggerType == storyUpdateTrigger.onEnable )
        {
            doEvent();
        }
    }

    void OnDisable()
    {
        if ( !this.enabled || used )
        {
            return;
        }

        if ( triggerType == storyUpdateTrigger.onDisable )
        {
            doEvent();
        }
    }

    void OnTriggerEnter( Collider other )
    {
        if ( !this.enabled || used || !isPlayer( other.transform ) )
        {
            return;
        }

        if ( triggerType == storyUpdateTrigger.onEnter )
        {
            doEvent();
        }
    }

    void OnTriggerExit( Collider other )
    {
        if ( !this.enabled || used || !isPlayer( other.transform ) )
        {
            return;
        }

        if ( triggerType == storyUpdateTrigger.onExit ) 
        {
            doEvent();
        }
    }

    bool isPlayer(Transform other)
    {
        // Only a collider whose own transform is tagged Player counts.
        if ( other.tag == "Player" )
        {
            return true;
        }
        return false;
    }

    //Meant to be called from another script
    public void callEvent()
    {
        if ( !this.enabled || used )
        {
            return;
        }

        if ( triggerType == storyUpdateTrigger.onCallEvent )
        {
            doEvent();
        }
    }

    void doEvent()
    {
        used = true;
        // The key is storyUpdate followed by the id, so storyId 3 writes storyUpdate3; setting
        // used first makes the event one-shot.
        saveManager.SetString( "storyUpdate"+storyId.ToString(), message );
    }
}
