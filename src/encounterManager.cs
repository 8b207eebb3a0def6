/*
 * Runs the random events that happen during warp travel or when approaching a planet. It picks an
 * encounter, plays its visual, shows its text, waits for a yes/no choice when the encounter has
 * one, applies a reward or penalty, and then returns control to the star map.
 * doRandomWarpEncounter or doRandomPlanetEncounter starts a delay coroutine. That coroutine fills
 * chosenEncounter, sets warpActive or planetActive after three seconds, and calls startEncounter.
 * From there, resultPositive or resultNegative, reached directly or through choseYes or choseNo,
 * starts a reward coroutine that ends in finishEncounter, which reads and clears the flags.
 * chosenEncounter and the two flags are shared by all these steps, so a second encounter started
 * before finishEncounter runs overwrites them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class encounterManager : MonoBehaviourSingleton<encounterManager>
{
    /// <summary>
    /// Typed access to the shared singleton instance, used by other scripts to start encounters.
    /// </summary>
    public static encounterManager manager
    {
        get
        {
            return ((encounterManager)MonoBehaviourSingleton<encounterManager>.Instance);
        }
    }

    /// <summary>
    /// Data for one encounter, set up in the Inspector. visualObjectNumber is passed to the visual
    /// manager to choose what is shown; its default is -1.
    /// </summary>
    [System.Serializable]
    public class encounter
    {
        public string name;
        public string encounterText;
        public string positiveText;
        public string negativeText;
        public choice choiceType;
        public outcome outcomeType;
        public reward positiveReward;
        public punish negativeReward;
        public int visualObjectNumber = -1;
    }

    /// <summary>
    /// automatic resolves with no buttons. The other two values decide which outcome a yes answer
    /// gives, and a no answer gives the opposite one.
    /// </summary>
    [System.Serializable]
    public enum choice
    {
        automatic,
        yesPositiveNoNegative,
        yesNegativeNoPositive,
    }

    /// <summary>
    /// Read only for automatic encounters. random picks positive or negative with equal chance.
    /// </summary>
    [System.Serializable]
    public enum outcome
    {
        positive,
        negative,
        random,
    }

    /// <summary>
    /// Each value except none has a branch in doPositiveReward. none matches no branch, so the
    /// encounter just finishes.
    /// </summary>
    [System.Serializable]
    public enum reward
    {
        none,
        addChunks,
        addResources,
        addHealth,
        addFuel,
        refillAllAmmo,
    }

    /// <summary>
    /// Each value except none has a branch in doNegativeReward.
    /// </summary>
    [System.Serializable]
    public enum punish
    {
        none,
        loseChunks,
        loseResources,
        loseHealth,
        loseFuel,
    }

    [System.Serializable]
    public class resource
    {
        public string resourceName;
    }

    /// <summary>
    /// Pools for the random pick. Each pool needs at least one entry, because an empty array makes
    /// the chosen index out of range.
    /// </summary>
    public encounter[] warpEncounters;
    public encounter[] planetEncounters;

    /// <summary>
    /// Shown in place of a planet encounter at most once, when the save flag checkForRating is 0
    /// and storyId is 2.
    /// </summary>
    public encounter rateEncounter;
    public AudioClip rateSound;

    /// <summary>
    /// Pool of resource names that the addResources and loseResources branches pick from at random.
    /// </summary>
    public resource[] resources;

    /// <summary>
    /// Hidden until a choice encounter starts, and hidden again once an answer is given.
    /// </summary>
    public GameObject yesButton;
    public GameObject noButton;
    public starmapManager starmap;

    /// <summary>
    /// Portrait shown beside every line of encounter dialogue.
    /// </summary>
    public RenderTexture catFace;
    public AudioClip catSound;

    //For Debug Purposes
    public int debugWarp = -1;
    /// <summary>
    /// Start resets both debug indices to -1, so a forced pick has to be set while the game runs. A
    /// value above -1 is used as the array index without a range check.
    /// </summary>
    public int debugPlanet = -1;

    /// <summary>
    /// The encounter being run. Button handlers and reward coroutines read it until finishEncounter
    /// has run.
    /// </summary>
    encounter chosenEncounter;

    /// <summary>
    /// Tells finishEncounter which transition to start. The delay coroutines set one flag and clear
    /// the other just before startEncounter.
    /// </summary>
    internal bool warpActive = false;
    internal bool planetActive = false;

    public encounterVisuals visualManager;

    void Start()
    {
        debugWarp = -1;
        debugPlanet = -1;
    }

    public void doRandomWarpEncounter()
    {
        StartCoroutine(delayWarpEncounter());
    }

    IEnumerator delayWarpEncounter()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        int chosenNum = Random.Range(0, warpEncounters.Length);
        chosenEncounter = warpEncounters[chosenNum];

        if (debugWarp > -1)
        {
            chosenNum = debugWarp;
            chosenEncounter = warpEncounters[debugWarp];
        }

        // Indexes the pool by chosenNum, which points at the same entry as chosenEncounter,
        // including when the debug index is used.
        visualManager.doWarpAnimation(0, warpEncounters[chosenNum].visualObjectNumber);

        // The encounter text waits for the warp animation to play first.
        yield return new WaitForSeconds(3);

        warpActive = true;
        planetActive = false;
        startEncounter();
    }

    public void doRandomPlanetEncounter()
    {
        StartCoroutine(delayPlanetEncounter());
    }

    IEnumerator delayPlanetEncounter()
    {
        int chosenNum = Random.Range(0, planetEncounters.Length);
        chosenEncounter = planetEncounters[chosenNum];

        if (debugPlanet > -1)
        {
            chosenNum = debugPlanet;
            chosenEncounter = planetEncounters[debugPlanet];
        }

        bool doingRating = false;

        // Swaps in the rating encounter and stores 1 in the save flag, so later planet visits use
        // the normal pool again.
        if (saveManager.GetInt("checkForRating") == 0 && storyManager.storyId == 2)
        {
            chosenNum = 0;
            chosenEncounter = rateEncounter;
            doingRating = true;
            saveManager.SetInt("checkForRating", 1);
        }

        // The rating encounter skips the planet entrance visual.
        if (!doingRating)
        {
            visualManager.doPlanetEntrance(2, planetEncounters[chosenNum].visualObjectNumber);
        }

        yield return new WaitForSeconds(3);

        planetActive = true;
        warpActive = false;
        startEncounter();
    }

    void startEncounter()
    {
        // An automatic encounter shows its text and then resolves at once, without showing the
        // buttons.
        if (chosenEncounter.choiceType == choice.automatic)
        {
            npcDialogue.dialogue.showDialogue(catFace, "Meow.2", chosenEncounter.encounterText, 3.5f, catSound);

            // -1 means no roll was made, so only the configured outcome matches. For random,
            // Range(0, 2) returns 0 or 1. With a roll of 1, only resultNegative runs.
            int addRand = -1;

            if (chosenEncounter.outcomeType == outcome.random)
            {
                addRand = Random.Range(0, 2);
            }

            if (chosenEncounter.outcomeType == outcome.positive || addRand == 0)
            {
                resultPositive();
            }

            if (chosenEncounter.outcomeType == outcome.negative || addRand == 1)
            {
                resultNegative();
            }
        }
        else
        {
            // The name check picks rateSound for the rating encounter and catSound for every other
            // encounter.
            if (chosenEncounter.name != "Rate me!")
            {
                npcDialogue.dialogue.showClosableDialogue(catFace, "Meow.2", chosenEncounter.encounterText, catSound, false);
            }
            else
            {
                npcDialogue.dialogue.showClosableDialogue(catFace, "Meow.2", chosenEncounter.encounterText, rateSound, false);
            }

            // The yes and no buttons appear one second after the dialogue opens.
            StartCoroutine(setChoiceState(true, 1));
        }
    }

    /// <summary>
    /// Waits the given number of seconds, then shows or hides both buttons together.
    /// </summary>
    IEnumerator setChoiceState(bool state, float delay)
    {
        yield return new WaitForSeconds(delay);

        yesButton.SetActive(state);
        noButton.SetActive(state);
    }

    /// <summary>
    /// For the rating encounter, opens an external store page first. For an automatic encounter,
    /// neither outcome branch matches, so no result is applied.
    /// </summary>
    public void choseYes()
    {
        if (chosenEncounter.name == "Rate me!")
        {
            Application.OpenURL("market://details?id=com.galledex.morphite");
        }

        npcDialogue.dialogue.closeDialogue();

        if (chosenEncounter.choiceType == choice.yesNegativeNoPositive)
        {
            resultNegative();
        }

        if (chosenEncounter.choiceType == choice.yesPositiveNoNegative)
        {
            resultPositive();
        }

        StartCoroutine(setChoiceState(false, 0));
    }

    /// <summary>
    /// Mirror of choseYes: each choice type gives the opposite outcome to a yes answer.
    /// </summary>
    public void choseNo()
    {
        npcDialogue.dialogue.closeDialogue();

        if (chosenEncounter.choiceType == choice.yesNegativeNoPositive)
        {
            resultPositive();
        }

        if (chosenEncounter.choiceType == choice.yesPositiveNoNegative)
        {
            resultNegative();
        }

        StartCoroutine(setChoiceState(false, 0));
    }

    /// <summary>
    /// The reward is applied 1.5 s after the result text for automatic encounters and 0.5 s after
    /// it for choice encounters.
    /// </summary>
    void resultPositive()
    {
        float finishTimer = 0.5f;

        if (chosenEncounter.choiceType == choice.automatic)
        {
            finishTimer = 1.5f;
        }

        npcDialogue.dialogue.showDialogue(catFace, "Meow.2", chosenEncounter.positiveText, 3.5f, catSound);

        StartCoroutine(doPositiveReward(finishTimer));
    }

    void resultNegative()
    {
        float finishTimer = 0.5f;

        if (chosenEncounter.choiceType == choice.automatic)
        {
            finishTimer = 1.5f;
        }

        npcDialogue.dialogue.showDialogue(catFace, "Meow.2", chosenEncounter.negativeText, 3.5f, catSound);

        StartCoroutine(doNegativeReward(finishTimer));
    }

    /// <summary>
    /// Applies the positive reward after the delay, then starts finishEncounter. addChunks gives 10
    /// to 80 chunks, because the upper bound 81 is excluded.
    /// </summary>
    IEnumerator doPositiveReward(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (chosenEncounter.positiveReward == reward.addChunks)
        {
            int amountToAdd = Random.Range(10, 81);
            chunksManager.chunks = chunksManager.chunks + amountToAdd;

            notificationManager.notify.showNotification("+" + amountToAdd + " Chunks", 2.5f, null, false);
        }

        if (chosenEncounter.positiveReward == reward.addFuel)
        {
            shipManager.fuel = shipManager.fuelMax;

            notificationManager.notify.showNotification("Max Fuel", 2.5f, null, false);
        }

        if (chosenEncounter.positiveReward == reward.addHealth)
        {
            shipManager.hullHealth = shipManager.hullMax;

            notificationManager.notify.showNotification("+Hull Health", 2.5f, null, false);
        }

        if (chosenEncounter.positiveReward == reward.addResources)
        {
            // Picks one random resource and adds 5 to 25 of it.
            int pick = Random.Range(0, resources.Length);
            int numToAdd = Random.Range(5, 26);

            resourcesPage.resource.addResource(resources[pick].resourceName, numToAdd);

            notificationManager.notify.showNotification("+" + numToAdd + " " + resources[pick].resourceName, 2.5f, null, false);
        }

        if (chosenEncounter.positiveReward == reward.refillAllAmmo)
        {
            // Sets the stored quantity of each of the five weapon types to 1000, whatever the
            // current amount.
            saveManager.SetInt("laserQuantity", 1000);
            saveManager.SetInt("bombQuantity", 1000);
            saveManager.SetInt("chargeQuantity", 1000);
            saveManager.SetInt("missileQuantity", 1000);
            saveManager.SetInt("rifleQuantity", 1000);

            notificationManager.notify.showNotification("All weapon ammo refilled.", 2.5f, null, false);
        }

        StartCoroutine(finishEncounter());
    }

    /// <summary>
    /// Applies the penalty after the delay. A fatal hull hit goes to the death scene instead of
    /// finishEncounter.
    /// </summary>
    IEnumerator doNegativeReward(float delay)
    {
        bool isDead = false;

        yield return new WaitForSeconds(delay);

        if (chosenEncounter.negativeReward == punish.loseChunks)
        {
            // Rolls a loss of 10 to 50 chunks, capped at the current total so chunks cannot go
            // below zero. For example, with 30 chunks and a roll of 45, 30 are lost.
            int amountToLose = Random.Range(10, 51);

            if (amountToLose > chunksManager.chunks)
            {
                amountToLose = chunksManager.chunks;
            }

            chunksManager.chunks = chunksManager.chunks - amountToLose;

            notificationManager.notify.showNotification("-" + amountToLose + " Chunks", 2.5f, null, false);
        }

        if (chosenEncounter.negativeReward == punish.loseFuel)
        {
            shipManager.fuel = 0;

            notificationManager.notify.showNotification("Lost all fuel.", 2.5f, null, false);
        }

        if (chosenEncounter.negativeReward == punish.loseHealth)
        {
            // Plays the star map move visual and waits two seconds before the damage is applied.
            starmap.doVisualMove(2);
            yield return new WaitForSeconds(2);
            float damage = Random.Range(1f, 3f);
            // Each hullDefense point cuts 7.5% of the rolled damage. For example, damage 2.0 with
            // defense 4 gives 2.0 - 4 × 0.075 × 2.0 = 1.4 off hull health.
            float resultingHealth = shipManager.hullHealth - (damage - saveManager.GetInt("hullDefense") * 0.075f * damage);
            // A result of zero or less clamps health to 0, marks the ship dead and plays 10
            // explosions instead of 5.
            if (resultingHealth > 0)
            {
                shipManager.hullHealth = resultingHealth;
                notificationManager.notify.showNotification("Took hull damage.", 2.5f, null, false);
                isDead = false;
                StartCoroutine(GetComponent<hostileManager>().doExplosions(5));
            }
            else
            {
                shipManager.hullHealth = 0;
                notificationManager.notify.showNotification("Took critical hull damage.", 2.5f, null, false);
                isDead = true;
                StartCoroutine(GetComponent<hostileManager>().doExplosions(10));
            }
        }

        if (chosenEncounter.negativeReward == punish.loseResources)
        {
            int pick = Random.Range(0, resources.Length);
            // Removes 2 to 10 of one randomly picked resource.
            int numToLose = Random.Range(2, 11);

            resourcesPage.resource.removeResource(resources[pick].resourceName, numToLose);

            notificationManager.notify.showNotification("-" + numToLose + " " + resources[pick].resourceName, 2.5f, null, false);
        }

        // After a fatal hit, the encounter flags are not cleared here. The death scene fade starts
        // two seconds later.
        if (!isDead)
        {
            StartCoroutine(finishEncounter());
        }
        else
        {
            yield return new WaitForSeconds(2);
            StartCoroutine(starmap.fadeToDeathScene());
        }
    }

    /// <summary>
    /// Plays the planet exit only for planet encounters, then waits three seconds. It then fades to
    /// the planet scene or finishes the warp travel, and clears both flags.
    /// </summary>
    IEnumerator finishEncounter()
    {
        if (planetActive)
        {
            visualManager.doPlanetExit(0);
        }

        yield return new WaitForSeconds(3);

        if (planetActive)
        {
            StartCoroutine(starmap.fadeToPlanetScene());
        }

        if (warpActive)
        {
            StartCoroutine(starmap.finishSystemTravel(2));
        }

        planetActive = false;
        warpActive = false;
    }
}
