/*
 * Runs the core loop of the merge game as a singleton. Each frame it refreshes the HUD and, while
 * the state is Running, offers offline income through a popup, moves pending sushi boxes into free
 * slots, pays income that was held back for the floating text, and spawns a UFO or coins bag on a
 * timer. Soft money is an HInt with a float remainder carried between sushi payouts, and hard
 * money is a plain ulong. The level only rises, following the highest sushi tier, and each rise
 * opens more board and belt slots. Focus and pause events freeze time and save through
 * SaveManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using HFramework.API;

namespace SuperSushiMerge
{
    public class GameController : MonoBehaviour
    {
        public enum State
        {
            PreStart,
            Running,
            Paused,
            Over
        }
		
		/// <summary>
		/// Only Running performs the gameplay updates; Pause switches between Running and Paused
		/// and leaves the other states alone.
		/// </summary>
		public State currentState { get; private set; }
        /// <summary>
        /// Set in Awake, so other components can reach it from their own Start; if a second
        /// GameController wakes, its Awake replaces this.
        /// </summary>
        private static GameController instance;

        [SerializeField]
        private SuperSushiMergeGameplayConfig config;

        public GameObject sushiBoxPrefab;
         public GameObject sushiPrefab;

        public GameObject coinsBag;

        public Image imageMoney;
        public TextMeshProUGUI textMoney;
        public TextMeshProUGUI textMoneyPerSecond;
        public GameObject imageMoneyMultiplierBadge;
        public GameObject moneyMultiplierEffect;
        public TextMeshProUGUI textMoneyMultiplier;
        [SerializeField]
        private GameObject hardCurrencyHUD;
        public TextMeshProUGUI textMoneyHard;
        public Button buttonOpenShopHard;

        public GameObject ufoActivatedIcon;
        public TextMeshProUGUI ufoTimeCounter;
        public Button buttonShop;
        public Transform buttonShopCenter;

        public CanvasAnim beltAnim;

        public GameObject debugMenu;

        /// <summary>
        /// moneyFraction holds the part of sushi payouts smaller than one unit, which an HInt
        /// cannot carry. Each payout adds less than 1 and removes 1 once the total reaches 1, so it
        /// stays below 1.
        /// </summary>
        private HInt money = new HInt(0);
        private float moneyFraction = 0f;
        private ulong moneyHard = 0;

        /// <summary>
        /// Offline seconds passed in by OnOfflineTimeLogged; UpdatePassiveIncome uses them once and
        /// then sets this back to 0.
        /// </summary>
        private int secondsInactive = 0;

        /// <summary>
        /// Highest tier reached so far; it sets how many board and belt slots are open and only
        /// increases through SetLevel.
        /// </summary>
        private int level = 0;

        /// <summary>
        /// Counts down to the next rare object; it is set from EconomyManager in Start and again
        /// after a rare object is used.
        /// </summary>
        private float rareObjectsAppearanceTimer = 0f;
        private bool rareObjectExists = false;

        /// <summary>
        /// First-in, first-out list of boxes waiting for a free slot; UpdateGiftBoxesQueue empties
        /// it on each Running frame.
        /// </summary>
        private List<DelayedSushiBox> giftBoxesQueue = new List<DelayedSushiBox>();

        /// <summary>
        /// Payouts whose timers match the 0.6 second floating text used by the sushi payout
        /// methods.
        /// </summary>
        private List<DelayedMoneyIncome> delayedIncome = new List<DelayedMoneyIncome>();

        public static GameController GetInstance()
        {
            return instance;
        }

        void Awake()
        {
            instance = this;
        }

        // Use this for initialization
        void Start()
        {
            Time.timeScale = 1f;

            Reg.LogEventLoadingFinished();

            if(HApi.Development != null)
            {
                HApi.Development.AddCustomDevAction("Toggle Debug Frog", ToggleDebugMenu);
            }

            if(HApi.Utils != null)
            {
                // The config from HApi replaces the serialized one when the Utils service exists,
                // and it must be in place before the belt speed below reads it.
                config = HApi.Utils.GetConfig<SuperSushiMergeGameplayConfig>();
            }

            if(HApi.Gameplay != null)
            {
                HApi.Gameplay.StartGame();
            }

            ConveyorBelt.GetInstance().speed = config.conveyorBeltSpeed;
            textMoney.text = "0";
            textMoneyHard.text = "0";
            currentState = State.Running;

            rareObjectsAppearanceTimer = EconomyManager.GetInstance().GetSecondsBetweenAppearancesOfRareObjects();
            rareObjectExists = false;

            // The save is loaded after the HUD text and the rare-object timer are set, and
            // UpdateHUD follows so the loaded balance shows at once.
            LoadGame();
            UpdateHUD();
        }

        private void OnDestroy() 
        {
            // Pays out any pending delayed income so that it reaches the balance instead of being
            // dropped with this object.
            ClearDelayedIncomes();
        }

        internal void SpawnCoinsBag()
        {
            // The bag is placed only after the tutorial and is never moved while it is already
            // showing; SpawnRareObject checks activeSelf afterwards to tell whether a spawn
            // happened.
            if (TutorialManager.GetInstance().IsTutorialCompleted() && !coinsBag.activeSelf)
            {
                var beltControlPoints = ConveyorBelt.GetInstance().beltControlPoints;
                // Integer Random.Range excludes the upper bound, so the index always falls inside
                // beltControlPoints.
                coinsBag.transform.position = beltControlPoints[Random.Range(0, beltControlPoints.Length)];
                coinsBag.SetActive(true);
            }
        }

        private void OnApplicationQuit()
        {
            // we don't want to add new income to the user when gotting back, so we remove the delayed one before saving
            ClearDelayedIncomes();
            SaveGame();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
            {
                // Losing focus freezes time and saves; regaining focus resumes, and timeScale is
                // set to 1 even when the state was not Paused.
                Pause(true);
                SaveGame();
            }
            else
            {
                Pause(false);
                Time.timeScale = 1f;
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only the pausing edge saves; resuming is left to OnApplicationFocus.
            if (pauseStatus) SaveGame();
        }

        // Update is called once per frame
        void Update()
        {

            // The HUD refreshes in every state, including Paused.
            UpdateHUD();

            switch (currentState)
            {
                case State.PreStart:
                    {
                        
                        break;
                    }
                case State.Running:
                    {
                        UpdatePassiveIncome();
                        UpdateGiftBoxesQueue();
                        UpdateDelayedIncomes();
                        UpdateRareObjects();

                        // while we have not completed the tutorial, don't make the belt move
                        if(beltAnim != null)
                        {
                            beltAnim.paused = !TutorialManager.GetInstance().IsBeltMovementEnabled();
                        }

                        // get level based on the highest sushi on the conveyor belt
                        SushiPiece highestSushi = SlotsManager.GetInstance().GetHighestSushi();
                        if (highestSushi != null)
                        {
                            // SetLevel ignores tiers at or below the current level, so calling it
                            // every frame only has an effect when a higher sushi appears.
                            SetLevel(highestSushi.GetTier());
                        }
                        
                        break;
                    }
                case State.Paused:
                    {
                        break;
                    }
                case State.Over:
                    {
                        Debug.LogError("How did we end up here?");
                        break;
                    }
            }
        }

        private void UpdateRareObjects()
        {
            if(!AreRareObjectsUnlocked())
            {
                return;
            }

            UpdateUnlockedRareObjects();
        }


        private bool AreRareObjectsUnlocked()
        {
            EconomyManager economyManager = EconomyManager.GetInstance();

            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int rareObjectsUnlockTier = economyManager.GetRareObjectsUnlockTier();

            bool unlockingAfterTutorialFtueEnabled = economyManager.ShouldUnlockAllFeaturesAfterTutorial()
                && TutorialManager.GetInstance().IsTutorialCompleted();

            // Unlocked either by reaching the unlock tier or, when the economy turns this on, as
            // soon as the tutorial is complete.
            return maxSushiTier >= rareObjectsUnlockTier || unlockingAfterTutorialFtueEnabled;
        }

        private void UpdateUnlockedRareObjects()
        {
            // While a rare object exists the timer keeps dropping below zero; a new spawn needs
            // both a spent timer and no live object, and OnRareObjectUsed restarts the interval.
            if (rareObjectsAppearanceTimer <= 0 && !rareObjectExists)
            {
                SpawnRareObject();
            }
            else
            {
                rareObjectsAppearanceTimer -= Time.deltaTime;
            }
        }

        private void SpawnRareObject()
        {
            // There is an even chance of a UFO or a coins bag. The bag does not appear before the
            // tutorial is done or while it is already active; then nothing is marked as spawned
            // and the next frame picks again.
            bool spawnUfo = Random.Range(0f, 1f) >= 0.5f;
            if (spawnUfo)
            {
                SpawnUfo();
            }
            else
            {
                SpawnCoinsBag();
                if (!coinsBag.activeSelf)
                {
                    return;
                }
            }

            OnRareObjectSpawned();
        }

        private void OnRareObjectSpawned()
        {
            rareObjectExists = true;
        }


        private void SpawnUfo()
        {
            UfoManager.GetInstance().SpawnUfo();
        }

        internal void OnRareObjectUsed()
        {
            // Clearing the flag and restarting the interval lets UpdateUnlockedRareObjects count
            // toward the next spawn.
            this.rareObjectExists = false;
            rareObjectsAppearanceTimer = EconomyManager.GetInstance().GetSecondsBetweenAppearancesOfRareObjects();
        }

        private void Pause(bool pauseState)
        {
            // Only Running to Paused and Paused to Running are allowed; any other combination,
            // including PreStart or Over, changes nothing.
            if (currentState == State.Running && pauseState)
            {
                Time.timeScale = 0;
                currentState = State.Paused;
            }
            else if (currentState == State.Paused && !pauseState)
            {
                Time.timeScale = 1;
                currentState = State.Running;
            }
        }

        public void SaveGame()
        {
            SaveManager.SaveGame();
        }
        public void LoadGame()
        {
            // UpdateAvailableSlots runs after loading so that the slot counts follow the level as
            // it stands at that point.
            SaveManager.LoadGame();
            UpdateAvailableSlots();
        }

        public void OnOfflineTimeLogged(int seconds)
        {
            secondsInactive = seconds;
        }

        /// <summary>
        /// Runs on every Running frame but acts at most once per logged offline span, since
        /// secondsInactive is zeroed after use. Every path marks the offline time as consumed
        /// except the one that shows the popup.
        /// </summary>
        private void UpdatePassiveIncome()
        {
            // if we didn't complete the tutorial, the player didn't win
            if(!TutorialManager.GetInstance().IsTutorialCompleted())
            {
                secondsInactive = 0;
                OfflineTimer.SetTimeConsumed(true);
                return;
            }

            int happyHourTime = HappyHourManager.GetInstance().GetUnconsumedSeconds();

            // Spans under 120 seconds earn nothing and are only marked as consumed.
            if (secondsInactive >= 120)
            {
                // Example: 600 seconds offline with a limit of 3600 stays 600, and 250 unconsumed
                // happy hour seconds stay 250 because they are below that.
                secondsInactive = Mathf.Clamp(secondsInactive, 0, EconomyManager.GetInstance().GetPassiveIncomeLimit());
                happyHourTime = Mathf.Min(happyHourTime, secondsInactive);
                // Offline income uses the belt's money per second times the passive multiplier,
                // truncated to whole units per second, and leaves out GetIncomeMultipliers.
                ulong incomePerSecond = (ulong)(ConveyorBelt.GetInstance().GetMoneyPerSecond() * EconomyManager.GetInstance().GetPassiveIncomeMultiplier());

                // Offline seconds spent inside happy hour are taken out here and paid again in the
                // loop below with their multiplier; they are capped at the clamped inactive
                // seconds above, so this subtraction cannot wrap.
                ulong sushiMoney = ((ulong)secondsInactive - (ulong)happyHourTime) * incomePerSecond;

                // add happy hour money
                int i = 0;
                int happyHourCountdown = EconomyManager.GetInstance().GetHappyHourTime();
                // Pays happy hour seconds in chunks of one happy hour length, each at the
                // multiplier for its index. With 250 seconds and a length of 100, it pays 100 at
                // index 0, 100 at index 1 and 50 at index 2; then 50 minus 100 goes negative and
                // the loop ends.
                while (happyHourTime > 0)
                {
                    int timeForHappyHour = Mathf.Min(happyHourTime, happyHourCountdown);

                    float multiplier = EconomyManager.GetInstance().GetHappyHourMultiplier(i++);
                    sushiMoney += (ulong)timeForHappyHour * incomePerSecond * (ulong)multiplier;

                    happyHourTime -= happyHourCountdown;
                }

                // One box per 10 offline seconds, so 600 seconds asks for 60 boxes, but spawning
                // stops as soon as the board has no free slot.
                int boxesToSpawn = secondsInactive / 10;

                for (int box = 0; box < boxesToSpawn; box++)
                {
                    if (!IsSpawnSlotAvailable())
                    {
                        break;
                    }

                    SpawnMinTierSushiBox();
                }

                secondsInactive = 0;

                // A ulong cannot be negative, so this only catches a total of 0, which skips the
                // popup and marks the time as consumed.
                if (sushiMoney <= 0)
                {
                    OfflineTimer.SetTimeConsumed(true);
                    return; }
              
                PopupsManager.GetInstance().ShowPassiveIncomePopup(sushiMoney);
            }
            else
            {
                OfflineTimer.SetTimeConsumed(true);
            }

           

        }

        private void UpdateAvailableSlots()
        {
            int slotsCount = EconomyManager.GetInstance().GetSlotsAvailableForLevel(level);
            int beltSlotsCount = EconomyManager.GetInstance().GetBeltSlotsAvailableForLevel(level);

            SlotsManager.GetInstance().SetSlotsActive(slotsCount);
            ConveyorBelt.GetInstance().SetSlotsAvailable(beltSlotsCount);
        }

        public SushiPiece SpawnSushi(Slot slot = null)
        {

            // With no slot given, a free slot from SlotsManager is used; if none is free, nothing
            // is created and null is returned.
            if (slot == null)
            {
                slot = SlotsManager.GetInstance().GetFreeSlot(true);
            }

            if (slot != null)
            {

                GameObject sushiObj = Instantiate(sushiPrefab, Vector3.zero, Quaternion.identity, slot.transform);
                SushiPiece piece = sushiObj.GetComponent<SushiPiece>();
                slot.SetItem(piece);

                return piece;
            }

            return null;
        }


        public SushiBox SpawnSushiBox(Slot slot = null, SushiBox.Type type = SushiBox.Type.Regular, int tier = 0)
        {
            // Stays null when no slot is free. Otherwise the box gets its tier and type before
            // SetItem, then scales in from zero with an elastic tween over 0.75 seconds.
            SushiBox spawnedBox = null;

            if (slot == null)
            {
                slot = SlotsManager.GetInstance().GetFreeSlot(true);
            }

            if (slot != null)
            {

                GameObject sushiObj = Instantiate(sushiBoxPrefab, Vector3.zero, Quaternion.identity, slot.transform);
                spawnedBox = sushiObj.GetComponent<SushiBox>();

                spawnedBox.tier = tier;
                spawnedBox.SetType(type);

                slot.SetItem(spawnedBox);

                TweenManager.GetInstance().AddTween(spawnedBox.transform, Tween.Type.Scale, Vector3.zero, Vector3.one,
                    0.75f, Tween.InterpolationType.Elastic, Tween.RepeatMode.Once, 0f);
            }

            return spawnedBox;
        }
        public SushiBox SpawnSushiBox(int tier)
        {
            return SpawnSushiBox(null,SushiBox.Type.Regular, tier);
        }
        public void SpawnMinTierSushiBox()
        {
            int highestSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int autogeneratedSushiTier = EconomyManager.GetInstance().GetAutogeneratedSushiTier(highestSushiTier);

            // The base tier that EconomyManager gives for the current top sushi is raised by the
            // box upgrade level in Reg.
            SpawnSushiBox(tier: autogeneratedSushiTier + Reg.upgradeBoxesLevel);
        }
        public void SpawnHighestSushiTierPossible()
        {
            int maxSushiTier = EconomyManager.GetInstance().GetMaxSushiTier();

            // Queued rather than spawned, so it waits in giftBoxesQueue until a slot is free.
            AddQueuedSushiBox(maxSushiTier);
        }
        public void SpawnSupriseBox()
        {
            int highestSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int autogeneratedSushiTier = EconomyManager.GetInstance().GetAutogeneratedSushiTier(highestSushiTier);

            int tierMin = autogeneratedSushiTier + Reg.upgradeBoxesLevel + 1;

            int maxTier = EconomyManager.GetInstance().GetMaxShopTier(highestSushiTier);
            if (tierMin > maxTier)
            {
                tierMin = maxTier;
            }
            
            int tierMax = maxTier;
            // Integer Random.Range picks from tierMin up to tierMax minus one, and returns tierMin
            // when the two are equal. The clamp then keeps the result between 1 and the top sushi
            // tier.
            int rand = Random.Range(tierMin, tierMax);
            rand = Mathf.Clamp(rand, 1, EconomyManager.GetInstance().GetMaxSushiTier());

            SpawnSushiBox(null,SushiBox.Type.Premium, rand);
        }

        public bool IsSpawnSlotAvailable()
        {
            return SlotsManager.GetInstance().GetFreeSlot(true) != null;
        }

        public void AddQueuedSushiBox(int tier, SushiBox.Type type = SushiBox.Type.Regular)
        {
            DelayedSushiBox box = new DelayedSushiBox();

            box.tier = tier;
            box.type = type;

            giftBoxesQueue.Add(box);
        }


        private void UpdateGiftBoxesQueue()
        {
            // Oldest box first. Each spawn takes a slot, so the loop stops when the board fills or
            // the queue empties, and the rest wait for a later frame.
            while (IsSpawnSlotAvailable() && giftBoxesQueue.Count > 0)
            {
                SpawnSushiBox(null, giftBoxesQueue[0].type, giftBoxesQueue[0].tier);
                giftBoxesQueue.RemoveAt(0);
            }
        }

        public void AddDelayedIncome(int amount, float delay)
        {
            DelayedMoneyIncome income = new DelayedMoneyIncome();
            income.timer = delay;
            income.amount = amount;

            delayedIncome.Add(income);
        }

        private void UpdateDelayedIncomes()
        {
            // Finished entries are collected first and removed after the loop, because removing
            // inside the indexed loop would skip the entry that follows each removal.
            List<DelayedMoneyIncome> aux = new List<DelayedMoneyIncome>();

            for (int i = 0; i < delayedIncome.Count; ++i)
            {
                delayedIncome[i].timer -= Time.deltaTime;

                if (delayedIncome[i].timer <= 0)
                {
                    AddMoney(delayedIncome[i].amount);
                    aux.Add(delayedIncome[i]);
                }
            }

            // remove from the list
            for (int i = 0; i < aux.Count; ++i)
            {
                delayedIncome.Remove(aux[i]);
            }
        }

        private void ClearDelayedIncomes()
        {
            // Pays every pending amount at once, whatever time is left on its timer.
            for (int i = 0; i < delayedIncome.Count; ++i)
            {
                AddMoney(delayedIncome[i].amount);
            }

            delayedIncome.Clear();
        }

        public Sprite GetSushiSprite(int tier)
        {


            return EconomyManager.GetInstance().GetSushiIcon(tier);
        }

        

        public HInt GetMoney()
        {
            return money;
        }
        public string GetMoneyText()
        {
            return money.Repr();
        }
        public void SetMoney(HInt value)
        {
            money = value;
        }

        public void SetMoney(string value)
        {
            money.FromString(value);
        }

        public void SetMoney(ulong value)
        {
            money = (HInt)value;
        }
        public void AddMoney(ulong value)
        {
            SetMoney(money + new HInt(value));
        }

        public void AddMoney(int value)
        {
            AddMoney((ulong)value);
        }

        /// <summary>
        /// Returns false and leaves the balance unchanged when the balance is below the price.
        /// </summary>
        public bool SpendMoney(ulong value)
        {
            if(HasMoney(value))
            {
                SetMoney(money - new HInt(value));
                return true;
            }
            return false;
        }

        public bool SpendMoney(int value)
        {
            return SpendMoney((ulong)value);
        }

        public bool HasMoney(ulong value)
        {
            return money >= (HInt)value;
        }

        /// <summary>
        /// Income is the tier's value per second divided by belt speed, times the summed
        /// multipliers. The whole part is paid after 0.6 seconds and the fraction is banked.
        /// Example: 2.7 pays 2 and banks 0.7; a second 2.7 raises the bank to 1.4, pays 1 at once
        /// and keeps 0.4.
        /// </summary>
        public void AddMoneyForSushi(SushiPiece piece, bool spawnFloatingText = true)
        {
            float income = EconomyManager.GetInstance().GetSushiValuePerSecond(piece.GetTier()) / ConveyorBelt.GetInstance().speed;
            income *= GetIncomeMultipliers();

            SpawnFloatingMoneyText(income, piece.GetImageTransform().position, 0.6f);

            AddDelayedIncome(Mathf.FloorToInt(income), 0.6f);


            moneyFraction += income - Mathf.Floor(income);

            if (moneyFraction >= 1f)
            {
                moneyFraction -= 1f;
                money += (HInt)1;
            }
        }

        /// <summary>
        /// Multipliers are added, not multiplied: a happy hour value of 2 with a UFO value of 3
        /// gives 5, and the double income upgrade adds 2 more. A total of 0 or less falls back to
        /// 1.
        /// </summary>
        private float GetIncomeMultipliers()
        {
            float result = 0;

            result += HappyHourManager.GetInstance().GetCurrentMultiplier();
            result += UfoManager.GetInstance().GetCurrentIncomeMultiplier();

            if (Reg.upgradeDoubleIncome)
            {
                result += 2f;
            }

            return result > 0f ? result : 1f;
        }

        public void AddMoneyForSushiTrashing(SushiPiece piece)
        {
            // A tier with no price falls back to its value per second over belt speed. The result
            // is scaled only by the trashing multiplier, not by GetIncomeMultipliers, and is then
            // paid the same way as AddMoneyForSushi.
            float income = EconomyManager.GetInstance().GetSushiPrice(piece.GetTier());
            if(income <= 0) {
                income = EconomyManager.GetInstance().GetSushiValuePerSecond(piece.GetTier()) / ConveyorBelt.GetInstance().speed;
            }
            income *= EconomyManager.GetInstance().GetTrashingMoneyMultiplier();

            SpawnFloatingMoneyText(income, piece.GetImageTransform().position, 0.6f);

            AddDelayedIncome(Mathf.FloorToInt(income), 0.6f);


            moneyFraction += income - Mathf.Floor(income);

            if (moneyFraction >= 1f)
            {
                moneyFraction -= 1f;
                money += (HInt)1;
            }
        }

        public void SpawnFloatingMoneyText(float amount, Vector3 position, float tweenTime)
        {
            // The amount is truncated to int for display, so 2.7 shows as 2.
            ParticlesManager.GetInstance().SpawnFloatingText((int)amount, position, tweenTime);
        }

        

        public ulong GetMoneyHard()
        {
            return moneyHard;
        }
        public void SetMoneyHard(ulong value)
        {
            moneyHard = value;
        }
        public void AddMoneyHard(ulong value)
        {
            moneyHard += value;
        }

        public void AddMoneyHard(int value)
        {
            AddMoneyHard((ulong)value);
        }
        /// <summary>
        /// The balance changes only on success; on failure the hard currency shop opens only when
        /// the caller asks for it.
        /// </summary>
        public bool SpendMoneyHard(ulong value, bool showHCShopWhenNotSuccessful = false)
        {
            if(HasMoneyHard(value))
            {
                moneyHard -= value;
                return true;
            }
            else if(showHCShopWhenNotSuccessful)
            {
                PopupsManager.GetInstance().ShowPopup(PopupsManager.Type.ShopMoneyHard);
            }
            return false;
        }
        public bool HasMoneyHard(ulong value)
        {
            return moneyHard >= value;
        }

        private void UpdateHUD()
        {
            float incomePerSecond = (ConveyorBelt.GetInstance().GetMoneyPerSecond() * GetIncomeMultipliers());

            textMoney.text = string.Empty + GetMoneyText();


            // Below 1000 the raw float is shown; from 1000 up, the value is truncated to ulong and
            // formatted by Utils.FormatNumber.
            if (incomePerSecond < 1000)
            {
                textMoneyPerSecond.text = string.Empty + incomePerSecond + "/sec";
            }
            else
            {
                textMoneyPerSecond.text = string.Empty + Utils.FormatNumber((ulong)incomePerSecond) + "/sec";
            }

            // Truncated to int, so a summed multiplier of 1.5 shows no badge and reads x1.
            int multiplier = (int)GetIncomeMultipliers();
            imageMoneyMultiplierBadge.SetActive(multiplier > 1);
            moneyMultiplierEffect.SetActive(multiplier > 1);
            string textValue = "x" + multiplier;
            // The text is assigned only when it changes, as with the UFO counter below.
            if(textMoneyMultiplier.text != textValue)
            {
                textMoneyMultiplier.text = textValue;
            }


            hardCurrencyHUD.SetActive(EconomyManager.GetInstance().IsHardCurrencyEnabled());

            textMoneyHard.text = string.Empty + Utils.FormatNumber(moneyHard);

            int ufoTime = UfoManager.GetInstance().GetSecondsLeft();
            string ufoFormattedTimeLeft = Utils.FormatTime(ufoTime, false);

            // The UFO icon shows while the UFO timer has seconds left.
            ufoActivatedIcon.SetActive(ufoTime > 0);
            if(ufoTimeCounter.text != ufoFormattedTimeLeft)
            {
                ufoTimeCounter.text = ufoFormattedTimeLeft;
            }
            


            if(buttonShop != null)
            {
                buttonShop.gameObject.SetActive(IsShopUnlocked());
            }

            if (buttonOpenShopHard != null)
            {
                buttonOpenShopHard.gameObject.SetActive(TutorialManager.GetInstance().IsTutorialCompleted());
            }
        }

        public void BounceMoney()
        {

            // Existing tweens are removed first, so quick repeated bounces restart from 1.15
            // instead of stacking on the same transforms.
            TweenManager.GetInstance().RemoveTweensFromTransform(textMoney.transform, false);
            TweenManager.GetInstance().RemoveTweensFromTransform(imageMoney.transform, false);

            TweenManager.GetInstance().AddTween(textMoney.transform, Tween.Type.Scale, Vector3.one * 1.15f, Vector3.one,
                0.25f, Tween.InterpolationType.Smooth, Tween.RepeatMode.Once, 0f);

            TweenManager.GetInstance().AddTween(imageMoney.transform, Tween.Type.Scale, Vector3.one * 1.15f, Vector3.one,
                0.25f, Tween.InterpolationType.Smooth, Tween.RepeatMode.Once, 0f);

        }

        public int GetLevel()
        {
            return level;
        }

        public void SetLevel(int value)
        {
            // Levels only rise; equal or lower values are ignored.
            if(value > level)
            {
                level = value;

                UpdateAvailableSlots();

                // Each count is the difference between this level's slots and those of the level
                // one below; a positive value means slots opened, and the last slot scales in. The
                // comparison is with level minus one, not with the previous level, so a jump of
                // several levels animates only if the final step added slots.
                int newSlotsCount = EconomyManager.GetInstance().GetSlotsAvailableForLevel(level) - EconomyManager.GetInstance().GetSlotsAvailableForLevel(level - 1);
                int newBeltSlotsCount = EconomyManager.GetInstance().GetBeltSlotsAvailableForLevel(level) - EconomyManager.GetInstance().GetBeltSlotsAvailableForLevel(level - 1);

                if(newSlotsCount > 0)
                {
                    Transform lastSlot = SlotsManager.GetInstance().GetLastSlot().transform;

                    TweenManager.GetInstance().AddTween(lastSlot.transform, Tween.Type.Scale, Vector3.zero, Vector3.one,
                        0.75f, Tween.InterpolationType.Elastic, Tween.RepeatMode.Once, 0f);
                }

                if (newBeltSlotsCount > 0)
                {
                    Transform lastBeltSlot = ConveyorBelt.GetInstance().GetLastSlotTransform();

                    TweenManager.GetInstance().AddTween(lastBeltSlot.transform, Tween.Type.Scale, Vector3.zero, Vector3.one,
                        0.75f, Tween.InterpolationType.Elastic, Tween.RepeatMode.Once, 0f);
                }
                TutorialManager.GetInstance().RefreshTutorialIfNeeded();
            }
        }

        public bool IsShopUnlocked()
        {
            // not ready to unlock the shop
            if (!TutorialManager.GetInstance().IsCompletedOrAtStep(TutorialManager.Step.OpenShop))
            {
                return false;
            }

            // in the tutorial, the shop should be unlocked
            if (TutorialManager.GetInstance().GetCurrentStep() == TutorialManager.Step.OpenShop)
            {
                return true;
            }

            // in any other case, the shop should be unlocked if we reache the proper tier
            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            return maxSushiTier >= EconomyManager.GetInstance().GetShopUnlockTier();
        }

        public bool AreGiftBoxesUnlocked()
        {
            EconomyManager economyManager = EconomyManager.GetInstance();

            int maxSushiTier = SlotsManager.GetInstance().GetMaxSushiTier();
            int giftBoxesUnlockTier = economyManager.GetSupriseBoxUnlockTier();

            bool unlockingAfterTutorialFtueEnabled = economyManager.ShouldUnlockAllFeaturesAfterTutorial()
                && TutorialManager.GetInstance().IsTutorialCompleted();

            // Uses the same unlock rule as rare objects, with the surprise box unlock tier.
            return maxSushiTier >= giftBoxesUnlockTier || unlockingAfterTutorialFtueEnabled;
        }

        public Transform GetMoneyCounterTransform()
        {
            return textMoney.transform;
        }

        public SuperSushiMergeGameplayConfig GetGameplayConfig()
        {
            return config;
        }

        /* Debug Buttons */
        private void ToggleDebugMenu()
        {
            debugMenu.SetActive(!debugMenu.activeSelf);
        }

        public void DebugButton()
        {
            // Round-trips 10000 random non-negative ints through HInt.FromString and logs only
            // those whose ToString differs from the input.
            for(int i = 0; i < 10000; ++i)
            {
                HInt num = new HInt(0);
                string s = Random.Range(0, int.MaxValue).ToString();
                num.FromString(s);
                if(s != num.ToString())
                {
                    Debug.Log(num.ToString() + " | " + num.Repr() + " | " + (s == num.ToString()));
                }
            }
        }

        private class DelayedMoneyIncome
        {
            /// <summary>
            /// Seconds left before the amount is paid; UpdateDelayedIncomes counts it down.
            /// </summary>
            public float timer = 0f;
            public int amount = 0;
        }

        private class DelayedSushiBox
        {
            public int tier = 0;
            public SushiBox.Type type = SushiBox.Type.Regular;
        }
    }
}
