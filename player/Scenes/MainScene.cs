// Stand-in for Unity's Main scene file: builds its objects in code.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit;
using KidDictionary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PlayerHost
{
    /// The Main scene: the six days of looking after Kimmy.
    public static class MainScene
    {
        /// <summary>
        /// Seven kids. An index k means the same kid in every array built from this one:
        /// KidNeighborhood, explore.KidButtons, journal.KidList, StickersObjects, playdates.Kids
        /// and the tutorial KidButtons. Dean and Mom are not listed and are built on their own.
        /// </summary>
        private static readonly KidByName.CharacterName[] KidNames =
        {
            KidByName.CharacterName.Blythe, KidByName.CharacterName.Janey, KidByName.CharacterName.AnthonyAmber,
            KidByName.CharacterName.Donna, KidByName.CharacterName.Jimmy, KidByName.CharacterName.Harold, KidByName.CharacterName.Linda
        };

        /// Where each kid stands: Playground, Downtown, KimmyHome, Home.
        private static readonly int[] KidNeighborhood = { 0, 2, 0, 1, 0, 1, 2 };

        /// <summary>
        /// Index n is cast to ExploreView.Neighborhood on the map and to TutorialNeighborhood on
        /// the tutorial map. On the map it also sets the x position -300 + 200n, which gives -300,
        /// -100, 100 and 300.
        /// </summary>
        private static readonly string[] NeighborhoodButtons = { "Playground", "Downtown", "KimmysHome", "Home" };

        /// Views are built active, as the scene holds them; InterfaceManager, built last, switches them off in its Awake.
        public static void Build()
        {
            // pieceCount and moodCount are the counts of each enum's names. pieceSprites holds one
            // sprite per GamePieces name in enum order, and the journal slots and the store slots
            // share that one array.
            var pieceCount = Enum.GetNames(typeof(GamePieces)).Length;
            var moodCount = Enum.GetNames(typeof(CharacterSpriteMoodController.Mood)).Length;
            var pieceSprites = Enum.GetNames(typeof(GamePieces)).Select(Kit.Sprite).ToArray();

            // Runs first, and adds a SaveFileManager only when FindObjectOfType finds none, so a
            // second one is never made.
            EnsureSaveFileManager();

            Kit.Add<EventManager>("EventManager");

            var gameManager = Kit.Add<GameManager>("GameManager");
            // Because of "as", Json is null when the loaded asset is missing or is not a
            // TextAsset.
            gameManager.Json = Resources.Load("JSON/player") as TextAsset;
            gameManager.AudioManagerPrefab = MenuScene.AudioManagerPrefab();
            // Filled by the kid loop further down, in KidNames order, and only with the seven
            // kids, not Dean or Mom.
            gameManager.Kids = new List<Kid>();

            var turnHelper = Kit.Add<TurnHelper>("TurnHelper");

            /* managers that stay active; the views they drive are built below	*/
            var explore = Kit.Add<ExploreView>("ExploreManager");
            var tutorialExplore = Kit.Add<TutorialExploreView>("TutorialExploreManager");
            var chatView = Kit.Add<ChatView>("ChatView");
            var store = Kit.Add<StoreInventoryManager>("StoreInventoryManager");
            store.Json = Resources.Load("JSON/store") as TextAsset;
            Kit.Add<PersistentSaveManager>("PersistentSaveManager");
            var stuckChecker = Kit.Add<PlayerStuckChecker>("PlayerStuckChecker");
            var dayIntroTrigger = Kit.Add<DayIntroTrigger>("DayIntroTrigger");
            var doggletWalker = Kit.Add<DoggletWalker>("DoggletWalker");
            Kit.Add<InputManager>("InputManager");

            /* the chat's object: chat tables reach these by SendMessage	*/
            var chatManagerObject = Kit.Obj("ChatManager");
            // ChatManager, DaySixManager, DayThreeEndController, PlaydateManager and
            // DialogueEventResponder all share one object, so a SendMessage to it, such as
            // "Continue" below, reaches every one of them that has a method of that name.
            var chatManager = chatManagerObject.AddComponent<ChatManager>();
            var daySix = chatManagerObject.AddComponent<DaySixManager>();
            var dayThree = chatManagerObject.AddComponent<DayThreeEndController>();
            var playdates = chatManagerObject.AddComponent<PlaydateManager>();
            chatManagerObject.AddComponent<DialogueEventResponder>();

            // This source is later shared by all six journal slots for their hover sound.
            var fxSource = Kit.Add<AudioSource>("GlobalUI_SFX");
            Kit.Add<AudioSource>("FX_Ducks");

            var canvas = Kit.Obj("Canvas");

            /* fades and the autosave icon	*/
            var fade = Fade("Fade", canvas, 0.5f);
            var longFade = Fade("LongFade", canvas, 2f);
            gameManager.AutosaveIcon = Fade("AutosaveIcon", canvas, 1.5f);

            /* HUD: money, watch, save / skip day / restart day / main menu, options	*/
            var hud = Kit.Obj("HUD", canvas);
            var money = Kit.Text("Money", hud);
            var watch = BuildWatch(hud);
            turnHelper.Watch = watch;
            var saveButton = Kit.Button("Save", hud);
            saveButton.onClick.AddListener(saveButton.gameObject.AddComponent<SaveGameButton>().OnClick);
            // The confirm view starts hidden. SkipDay resets the BinaryChoice before showing it,
            // ConfirmSkip calls Yes and carries the SkipDayButton, and CancelSkip calls No and
            // hides the view itself.
            var confirmView = Kit.Obj("ConfirmView", hud, false);
            Kit.Text("ConfirmQuestion", confirmView, "End the day now?");
            var binaryChoice = confirmView.AddComponent<BinaryChoice>();
            Kit.Button("SkipDay", hud, () => { binaryChoice.Reset(); confirmView.SetActive(true); });
            Kit.Button("ConfirmSkip", confirmView, binaryChoice.Yes).gameObject.AddComponent<SkipDayButton>();
            Kit.Button("CancelSkip", confirmView, () => { binaryChoice.No(); confirmView.SetActive(false); });
            // GameManager.Instance is read when the button is clicked, not during Build, so it
            // need not be set yet.
            Kit.Button("RestartDay", hud, () => GameManager.Instance.ReloadToDayStart());
            Kit.Button("MainMenu", hud, () => GameManager.Instance.GoToMenu());
            BuildOptions(hud);

            /* the character sprite sides: one mood controller per character name on each side	*/
            var sideNames = new[] { "SpritesLeftA", "SpritesLeftB", "SpritesRightC", "SpritesRightD" };
            var sides = new GameObject[sideNames.Length];
            // Each CharacterName is lower-cased, and "anthony" and "amber" are added as separate
            // names alongside the combined "anthonyamber".
            var characters = Enum.GetNames(typeof(KidByName.CharacterName)).Select(n => n.ToLower()).Concat(new[] { "anthony", "amber" }).ToArray();
            // Side index 0 to 3 is cast to CharacterSpriteMoodController.Side. Each side gets one
            // controller per character name, and each controller gets moodCount images named "0",
            // "1" and so on, so Sprites[m] is the image for mood m.
            for (var side = 0; side < sides.Length; side++)
            {
                sides[side] = Kit.Obj(sideNames[side], canvas);
                foreach (var character in characters)
                {
                    var mood = Kit.Add<CharacterSpriteMoodController>(character, sides[side]);
                    mood.WhichSide = (CharacterSpriteMoodController.Side)side;
                    mood.Sprites = new GameObject[moodCount];
                    for (var m = 0; m < moodCount; m++)
                        mood.Sprites[m] = Kit.Image(m.ToString(), mood.gameObject).gameObject;
                }
            }
            chatView.LeftSpritesA = sides[0];
            chatView.LeftSpritesB = sides[1];
            chatView.RightSpritesC = sides[2];
            chatView.RightSpritesD = sides[3];

            /* the chat: Control holds the click sounds, the quiz and the dialogue view	*/
            var control = Kit.Obj("Chat", canvas);
            chatManager.Control = control;
            var clickSounds = Kit.Obj("ChatClickSounds", control);
            var clickAudio = clickSounds.AddComponent<AudioSource>();
            var clickSwitcher = clickSounds.AddComponent<ChatClickSoundSwitcher>();
            clickSwitcher.DefaultClip = Kit.Clip("ChatClick", 0.2f);
            clickSwitcher.SqueakClip = Kit.Clip("ChatSqueak", 0.2f);
            chatView.JournalNotifyImage = Notify("JournalNotify", control);
            chatView.StickerNotifyImage = Notify("StickerNotify", control);

            var dialogueView = Kit.Obj("DialogueView", control);
            var background = Kit.Image("ChatBackground", dialogueView);
            var colorChanger = background.gameObject.AddComponent<ChatBackgroundColorChanger>();
            colorChanger.NormalColor = Color.white;
            colorChanger.AfternoonColor = new Color(1f, 0.8f, 0.6f);
            colorChanger.NightColor = new Color(0.3f, 0.3f, 0.5f);

            var dialogueBox = Kit.Button("Dialogue", dialogueView).gameObject;
            var dialogueText = Kit.Text("Dialogue", dialogueBox);
            var typewriter = dialogueBox.AddComponent<TypewriterText>();
            typewriter.TextObject = dialogueText;
            chatManager.TextBox = typewriter;
            chatManager.DialogueBoxShake = dialogueBox.AddComponent<CanvasTransformShake>();
            // A click plays the click sound, finishes the typing line at once, then sends
            // "Continue" to the chat's object. Finishing first means the rest of the line is shown
            // before the chat moves on.
            dialogueBox.GetComponent<Button>().onClick.AddListener(() =>
            {
                clickAudio.Play();
                typewriter.QuickFinishLine();
                chatManagerObject.SendMessage("Continue");
            });
            chatView.DialogueBox = dialogueBox;
            chatView.DialogueBody = dialogueText;

            var tagNames = new[] { "NameTagLeftA", "NameTagLeftB", "NameTagRightC", "NameTagRightD" };
            chatManager.NameTags = new GameObject[tagNames.Length];
            // The four name tags start hidden, each with a "Name" Text child; their order matches
            // sideNames, A and B on the left and C and D on the right.
            for (var i = 0; i < tagNames.Length; i++)
            {
                chatManager.NameTags[i] = Kit.Image(tagNames[i], dialogueBox, false).gameObject;
                Kit.Text("Name", chatManager.NameTags[i]);
            }
            // The Text is found with includeInactive set to true because tag 1 (NameTagLeftB) is
            // built inactive, and an inactive child would otherwise be skipped.
            chatView.NameText = chatManager.NameTags[1].GetComponentInChildren<Text>(true);

            chatManager.AutoButton = Kit.Button("Auto", dialogueView, () => chatManager.ToggleAutoMode()).gameObject;
            var historyPanel = Kit.Obj("HistoryPanel", dialogueView, false);
            Kit.Button("History", dialogueView, () => historyPanel.SetActive(!historyPanel.activeSelf));
            chatManager.History = Kit.Text("HistoryText", historyPanel);
            chatManager.HistoryScrollbar = Kit.Add<Scrollbar>("HistoryScrollbar", historyPanel);
            // Back and GameZone are built inactive. Back switches the interface to Explore, cast
            // to int for SwitchInterface.
            chatView.BackButton = Kit.Button("Back", dialogueView, () => InterfaceManager.Instance.SwitchInterface((int)InterfaceManager.InterfaceState.Explore), false).gameObject;
            chatView.GameZoneImage = Kit.Button("GameZone", dialogueView, () => chatView.ShowGameZone(), false).gameObject;
            chatView.PhoneImage = Kit.Image("Phone", dialogueView, false).gameObject;

            /* the quiz: active at load, its Start hides it; TeachingManager shows it	*/
            var choices = Kit.Obj("Choices", control);
            // The three choices use sprite index 0 for blue, 1 for green and 2 for pink, with the
            // lit set in SpriteSetsB at the same indices.
            var choiceSet = choices.AddComponent<MultipleChoiceSet>();
            choiceSet.SpriteSetsA = new[] { Kit.Sprite("ChoiceBlue"), Kit.Sprite("ChoiceGreen"), Kit.Sprite("ChoicePink") };
            choiceSet.SpriteSetsB = new[] { Kit.Sprite("ChoiceBlueLit"), Kit.Sprite("ChoiceGreenLit"), Kit.Sprite("ChoicePinkLit") };
            choiceSet.ChoiceButtons = new GameObject[3];
            for (var i = 0; i < choiceSet.ChoiceButtons.Length; i++)
            {
                var which = i;
                var choice = Kit.Button("Choice" + (i + 1), choices, () => choiceSet.OnSelection(which)).gameObject;
                // Choices stand 100 units apart: y is 100, 0 and -100 for i = 0, 1, 2.
                choice.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 100f - 100f * i, 0f);
                choice.AddComponent<MultipleChoiceDialogueOption>().Set = choiceSet;
                Kit.Text("Choice" + (i + 1) + "Text", choice);
                choiceSet.ChoiceButtons[i] = choice;
            }

            /* teaching: one teacher per game piece, inactive until the delegator picks one	*/
            var teachers = Kit.Obj("Teachers");
            var teachingAudio = teachers.AddComponent<AudioSource>();
            var delegator = teachers.AddComponent<TeachingDelegator>();
            delegator.Teachers = new GameObject[pieceCount];
            for (var p = 0; p < pieceCount; p++)
            {
                var teacher = Kit.Add<GenericGameTeacherManager>("Teacher" + (GamePieces)p, teachers, false);
                teacher.File = "generic";
                teacher.RespondsToPiece = (GamePieces)p;
                teacher.ChoiceObject = choices;
                teacher.Audio = teachingAudio;
                teacher.CorrectAudioClip = Kit.Clip("QuizCorrect", 0.5f);
                teacher.WrongAudioClip = Kit.Clip("QuizWrong", 0.5f);
                delegator.Teachers[p] = teacher.gameObject;
            }
            // The chat manager is given the same array object as the delegator, not a copy.
            chatManager.TeacherManagers = delegator.Teachers;

            /* Map	*/
            var mapView = Kit.Obj("MapView", canvas);
            var map = mapView.AddComponent<MapView>();
            for (var n = 0; n < NeighborhoodButtons.Length; n++)
            {
                var which = n;
                var button = Kit.Button(NeighborhoodButtons[n], mapView);
                var select = button.gameObject.AddComponent<NeighborhoodSelect>();
                select.ToNeighborhood = (ExploreView.Neighborhood)n;
                // Two listeners run on a click, in order: NeighborhoodSelect.OnClick, then
                // MapView.PickNeighborhood with this button's index.
                button.onClick.AddListener(select.OnClick);
                button.onClick.AddListener(() => map.PickNeighborhood(which));
                var rect = button.GetComponent<RectTransform>();
                rect.anchoredPosition3D = new Vector3(-300f + 200f * n, 0f, 0f);
                var move = button.gameObject.AddComponent<MoveOnMouseOver>();
                // On hover the button moves 10 units above its own resting place, which is why the
                // target is set after the position.
                move.TargetPosition = rect.anchoredPosition3D + new Vector3(0f, 10f, 0f);
                move.TweenSpeed = 10f;
                Kit.OnHover(button.gameObject, move.StartTween, move.StopTween);
            }
            doggletWalker.StuckChecker = stuckChecker;
            doggletWalker.Doges = new GameObject[2];
            doggletWalker.Doggerinos = new GameObject[2];
            // Two dogglets, each an image paired at the same index with a text line.
            for (var d = 0; d < 2; d++)
            {
                doggletWalker.Doges[d] = Kit.Image("Dogglet" + (d + 1), mapView).gameObject;
                doggletWalker.Doggerinos[d] = Kit.Text("Dogglet", mapView, "Woof! Nothing left to do today? Skip the day.").gameObject;
            }

            /* Explore: the four neighbourhoods, the kids, Dean and Mom	*/
            var exploreView = Kit.Obj("ExploreView", canvas);
            // The area order matches NeighborhoodButtons, so a KidNeighborhood value indexes this
            // array directly.
            var areas = new[] { "PlaygroundArea", "DowntownArea", "KimmyHomeArea", "HomeArea" }.Select(a => Kit.Obj(a, exploreView)).ToArray();
            explore.Playground = areas[0];
            explore.Downtown = areas[1];
            explore.KimmyHome = areas[2];
            explore.HomeBlock = areas[3];
            explore.KidButtons = new GameObject[KidNames.Length];
            for (var k = 0; k < KidNames.Length; k++)
            {
                // Each kid's button is parented to its neighbourhood's area; for Janey, k = 1
                // gives KidNeighborhood 2 and so KimmyHomeArea.
                var button = Kit.Button(KidNames[k].ToString(), areas[KidNeighborhood[k]]);
                var kid = button.gameObject.AddComponent<Kid>();
                kid.CharacterName = KidNames[k];
                // GamesKnown has one entry per Games.Game name, all starting false.
                kid.GamesKnown = new bool[Enum.GetNames(typeof(Games.Game)).Length];
                kid.MinPos = new Vector2(-300f, -150f);
                kid.MaxPos = new Vector2(300f, 50f);
                button.onClick.AddListener(kid.OnSelect);
                explore.KidButtons[k] = button.gameObject;
                gameManager.Kids.Add(kid);
            }
            // Dean stands in DowntownArea and Mom in HomeArea; neither is put in gameManager.Kids.
            var deanButton = Kit.Button("Dean", areas[1]);
            var dean = deanButton.gameObject.AddComponent<Dean>();
            dean.CharacterName = KidByName.CharacterName.Dean;
            deanButton.onClick.AddListener(dean.OnSelect);
            var momButton = Kit.Button("Mom", areas[3]);
            var mom = momButton.gameObject.AddComponent<Mom>();
            mom.CharacterName = KidByName.CharacterName.Mom;
            momButton.onClick.AddListener(mom.OnSelect);
            gameManager.TheMoms = mom;
            stuckChecker.TheMoms = mom.gameObject;
            daySix.Mom = mom.gameObject;
            daySix.Dean = dean.gameObject;
            Kit.Button("Map", exploreView, () => InterfaceManager.Instance.SwitchInterface((int)InterfaceManager.InterfaceState.Map));

            /* Journal: kid list with stickers, kid page, inventory pages	*/
            var journalView = Kit.Obj("JournalView", canvas);
            var journal = journalView.AddComponent<JournalController>();
            journal.Audio = journalView.AddComponent<AudioSource>();
            journal.OpenAudioClip = Kit.Clip("JournalOpen", 0.5f);
            var journalButton = Kit.Button("Journal", journalView, () => journal.Open());
            journal.Closed = journalButton.gameObject;
            // The closed journal button rises to y 20 while hovered; journal.Opened starts hidden
            // until Open runs.
            var journalMove = journal.Closed.AddComponent<MoveOnMouseOver>();
            journalMove.TargetPosition = new Vector3(0f, 20f, 0f);
            journalMove.TweenSpeed = 10f;
            Kit.OnHover(journal.Closed, journalMove.StartTween, journalMove.StopTween);
            journal.Opened = Kit.Obj("JournalOpen", journalView, false);
            journal.CloseJournalButton = Kit.Button("CloseJournal", journal.Opened, () => journal.Close());

            var kidsPage = Kit.Obj("KidsPage", journal.Opened);
            var kidPage = Kit.Obj("KidPage", journal.Opened);
            journal.LeftPageGameObjects = new[] { kidsPage, kidPage };
            journal.KidList = new GameObject[KidNames.Length];
            journal.StickersObjects = new Stickers[KidNames.Length];
            for (var k = 0; k < KidNames.Length; k++)
            {
                var info = Kit.Button(KidNames[k] + "Info", kidsPage);
                var kidInfo = info.gameObject.AddComponent<KidInfoButton>();
                kidInfo.WhichKid = KidNames[k];
                info.onClick.AddListener(kidInfo.OnClick);
                journal.KidList[k] = info.gameObject;
                var stickers = Kit.Add<Stickers>(KidNames[k] + "Stickers", info.gameObject);
                // One sticker image per day from 1 to DayMax, named for example "BlytheSticker1".
                // ToArray runs the Select inside this iteration, so k still holds this kid's
                // index.
                stickers.KidStickers = Enumerable.Range(1, TurnHelper.DayMax).Select(day => Kit.Image(KidNames[k] + "Sticker" + day, stickers.gameObject).gameObject).ToArray();
                journal.StickersObjects[k] = stickers;
            }
            journal.KidInfoTitle = Kit.Text("KidInfoTitle", kidPage);
            journal.KidInfoText = Kit.Text("KidInfoText", kidPage);
            Kit.Button("KidList", kidPage, () => journal.ToMenu());

            var itemsPage = Kit.Obj("ItemsPage", journal.Opened);
            var playerPage = Kit.Obj("PlayerPage", journal.Opened);
            journal.RightPageGameObjects = new[] { itemsPage, playerPage };
            var inventory = itemsPage.AddComponent<InventoryView>();
            journal.InventoryView = inventory;
            inventory.PreviousPageButton = Kit.Button("PreviousPage", itemsPage, () => inventory.PreviousPage());
            inventory.NextPageButton = Kit.Button("NextPage", itemsPage, () => inventory.NextPage());
            // Six journal slots. Each hover has no exit action, and each slot's label is a child
            // Text with the slot's own name.
            inventory.InventoryButtons = new Button[6];
            for (var i = 0; i < inventory.InventoryButtons.Length; i++)
            {
                var slot = Kit.Button("Slot" + (i + 1), itemsPage);
                var piece = slot.gameObject.AddComponent<GamePieceButton>();
                piece.GamePieceImages = pieceSprites;
                piece.Audio = fxSource;
                piece.MouseOverClip = Kit.Clip("PieceHover", 0.2f);
                slot.onClick.AddListener(piece.OnClick);
                Kit.OnHover(slot.gameObject, piece.OnMouseOver, null);
                slot.gameObject.AddComponent<PieceSlotName>().Label = Kit.Text("Slot" + (i + 1), slot.gameObject);
                inventory.InventoryButtons[i] = slot;
            }
            journal.NoGameButton = Kit.Button("NoPieces", journal.Opened);
            // The "no pieces" button hides itself when clicked.
            journal.NoGameButton.onClick.AddListener(() => journal.NoGameButton.gameObject.SetActive(false));
            journal.NoGameButton.gameObject.AddComponent<NoGamePieceButton>();

            /* the Explore view's bag: its map and journal buttons show while the pointer is on it	*/
            var bag = Kit.Image("Bag", exploreView);
            var bagHelper = bag.gameObject.AddComponent<BagButtonHelper>();
            bagHelper.MapButton = Kit.Button("BagMap", bag.gameObject, () => InterfaceManager.Instance.SwitchInterface((int)InterfaceManager.InterfaceState.Map)).gameObject;
            bagHelper.JournalButton = Kit.Button("BagJournal", bag.gameObject, () => journal.Toggle()).gameObject;
            // The map and journal buttons are shown on enter and hidden on leave.
            Kit.OnHover(bag.gameObject, () => { bagHelper.MapButton.SetActive(true); bagHelper.JournalButton.SetActive(true); },
                () => { bagHelper.MapButton.SetActive(false); bagHelper.JournalButton.SetActive(false); });

            /* Store	*/
            var storeView = Kit.Obj("StoreView", canvas);
            var storeAudio = storeView.AddComponent<AudioSource>();
            // Eight store slots. Their PieceSlotName gets no Label, since its store branch renames
            // the price text instead.
            store.Buttons = new Button[8];
            for (var i = 0; i < store.Buttons.Length; i++)
            {
                var slot = Kit.Button("StoreSlot" + (i + 1), storeView);
                var buy = slot.gameObject.AddComponent<BuyGamePieceButton>();
                buy.GamePieceImage = pieceSprites;
                buy.Audio = storeAudio;
                buy.DidBuyAudioClip = Kit.Clip("Bought", 0.5f);
                buy.FailedBuyAudioClip = Kit.Clip("NotEnoughMoney", 0.5f);
                Kit.Text("Price" + (i + 1), slot.gameObject);
                slot.gameObject.AddComponent<PieceSlotName>();
                store.Buttons[i] = slot;
            }
            store.PurseText = Kit.Text("Purse", storeView);
            store.StorePurseAnimator = store.PurseText.gameObject.AddComponent<Animator>();
            Kit.Button("Leave", storeView, dean.LeaveStore);

            /* Calendar view, and the calendar that shows at each new day	*/
            var calendarView = Kit.Obj("CalendarView", canvas);
            Kit.Image("CalendarPage", calendarView);
            // The calendar is built inactive under the canvas, not under CalendarView. Its Days
            // are TurnHelper.DayMax texts, all named "CalendarDay", reading "Day 1" onward.
            var calendar = Kit.Add<CalendarImage>("Calendar", canvas, false);
            calendar.ShowForTime = 2f;
            calendar.Days = Enumerable.Range(1, TurnHelper.DayMax).Select(day => Kit.Text("CalendarDay", calendar.gameObject, "Day " + day).gameObject).ToArray();
            var calendarAudio = calendar.gameObject.AddComponent<AudioSource>();
            calendarAudio.clip = Kit.Clip("CalendarFlip", 0.5f);
            calendar.SimpleFadeEvent = new UnityEvent();
            calendar.SimpleFadeEvent.AddListener(() => fade.DoFade());
            // The day-intro event runs the short fade first, then starts the automatic day intro.
            calendar.FadeToDayIntroEvent = new UnityEvent();
            calendar.FadeToDayIntroEvent.AddListener(() => fade.DoFade());
            calendar.FadeToDayIntroEvent.AddListener(dayIntroTrigger.TriggerAutomaticDayIntroAnimation);
            calendar.SfxEvent = new UnityEvent();
            calendar.SfxEvent.AddListener(calendarAudio.Play);
            // CurrentDay is read at click time, so the button shows the calendar for the day the
            // player is on.
            Kit.Button("Calendar", hud, () => calendar.ShowCalendar(GameManager.Instance.UserInfo.CurrentDay));
            gameManager.Calendar = calendar;
            turnHelper.Calendar = calendar;

            /* day intro slideshows	*/
            dayIntroTrigger.DayIntroSlideshow = Slideshow("DayIntroSlideshow", canvas, fade, null);
            dayIntroTrigger.DaySixIntroSlideshow = Slideshow("DaySixIntroSlideshow", canvas, fade, null);
            turnHelper.DayIntroSlideshow = dayIntroTrigger.DayIntroSlideshow;

            /* PlaydateSelect	*/
            var playdateView = Kit.Obj("PlaydateSelectView", canvas);
            playdates.Kids = new GameObject[KidNames.Length];
            for (var k = 0; k < KidNames.Length; k++)
            {
                var button = Kit.Button("Playdate" + KidNames[k], playdateView);
                var select = button.gameObject.AddComponent<PlaydateSelectButton>();
                select.Kid = KidNames[k];
                button.onClick.AddListener(select.OnClick);
                playdates.Kids[k] = button.gameObject;
            }

            /* Tutorial: map, Kimmy's street with her mom, the slideshow that starts day 1	*/
            var tutorialMap = Kit.Obj("TutorialMapView", canvas);
            tutorialMap.AddComponent<TutorialMapView>();
            for (var n = 0; n < NeighborhoodButtons.Length; n++)
            {
                var button = Kit.Button(NeighborhoodButtons[n], tutorialMap);
                var select = button.gameObject.AddComponent<TutorialNeighborhoodSelect>();
                select.ToNeighborhood = (TutorialExploreView.TutorialNeighborhood)n;
                button.onClick.AddListener(select.OnClick);
            }
            var tutorialExploreView = Kit.Obj("TutorialExploreView", canvas);
            var tutorialAreas = new[] { "TutorialPlaygroundArea", "TutorialDowntownArea", "TutorialKimmyHomeArea", "TutorialHomeArea" }.Select(a => Kit.Obj(a, tutorialExploreView)).ToArray();
            tutorialExplore.Playground = tutorialAreas[0];
            tutorialExplore.Downtown = tutorialAreas[1];
            tutorialExplore.KimmyHome = tutorialAreas[2];
            tutorialExplore.HomeBlock = tutorialAreas[3];
            tutorialExplore.KidButtons = Enumerable.Range(0, KidNames.Length).Select(k => Kit.Image("Tutorial" + KidNames[k], tutorialAreas[KidNeighborhood[k]]).gameObject).ToArray();
            var kimmysMom = Kit.Button("KimmysMom", tutorialAreas[2]);
            kimmysMom.onClick.AddListener(kimmysMom.gameObject.AddComponent<TutorialKimmyMom>().OnSelect);
            Kit.Button("Map", tutorialExploreView, () => InterfaceManager.Instance.SwitchInterface((int)InterfaceManager.InterfaceState.TutorialMap));
            var tutorialSlideshowView = Kit.Obj("TutorialSlideshowView", canvas);
            // This slideshow is the only one given an onFinish, so it is built active and starts
            // the first day when it ends.
            Slideshow("TutorialSlideshow", tutorialSlideshowView, fade, () => InterfaceManager.Instance.StartFirstDay());

            /* the day-3 cutscene: each baby image is clicked on to the next	*/
            var cutscene = Kit.Obj("DayThreeCutscene", canvas);
            // The three baby images are inactive buttons, and each click calls the next step. The
            // third step hides all three and triggers day-three end chat "2".
            dayThree.BabyImage = Kit.Button("Baby1", cutscene, null, false).GetComponent<Image>();
            dayThree.BabyImageDeux = Kit.Button("Baby2", cutscene, null, false).GetComponent<Image>();
            dayThree.BabyImageTrois = Kit.Button("Baby3", cutscene, null, false).GetComponent<Image>();
            dayThree.BabyImage.GetComponent<Button>().onClick.AddListener(dayThree.ShowAnotherBabyImage);
            dayThree.BabyImageDeux.GetComponent<Button>().onClick.AddListener(dayThree.ShowFinalBabyImageWithoutBabies);
            dayThree.BabyImageTrois.GetComponent<Button>().onClick.AddListener(() =>
            {
                dayThree.BabyImage.gameObject.SetActive(false);
                dayThree.BabyImageDeux.gameObject.SetActive(false);
                dayThree.BabyImageTrois.gameObject.SetActive(false);
                dayThree.TriggerDayThreeEndChatNumber("2");
            });

            /* the interface: built last, after the views it switches	*/
            var interfaceManager = Kit.Add<InterfaceManager>("InterfaceManager");
            interfaceManager.DialogueView = dialogueView;
            interfaceManager.ExploreViewObject = exploreView;
            interfaceManager.JournalView = journalView;
            interfaceManager.MapView = mapView;
            interfaceManager.StoreView = storeView;
            interfaceManager.Watch = watch.gameObject;
            interfaceManager.ConfirmView = confirmView;
            interfaceManager.CalendarView = calendarView;
            interfaceManager.PlaydateSelectView = playdateView;
            interfaceManager.TutorialMapView = tutorialMap;
            interfaceManager.TutorialExploreView = tutorialExploreView;
            interfaceManager.TutorialSlideshowView = tutorialSlideshowView;
            interfaceManager.Money = money;
            interfaceManager.Fade = fade;
            interfaceManager.LongFade = longFade;
        }

        /// <summary>
        /// The small face and the large face each get TurnMax + 1 hour texts, counting down from
        /// TurnMax. With TurnMax 3, index 0 reads "3 hours left" and index 3 reads "0 hours left".
        /// Both faces' texts are named "Hours".
        /// </summary>
        private static Watch BuildWatch(GameObject parent)
        {
            var watch = Kit.Add<Watch>("WatchHolder", parent);
            watch.OnFinishedAnimationDelay = 1f;
            watch.Small = Kit.Button("Watch", watch.gameObject, () => watch.OnClick()).gameObject;
            watch.Large = Kit.Obj("WatchLarge", watch.gameObject, false);
            watch.CloseWatchButton = Kit.Button("CloseWatch", watch.Large, () => watch.OnClick());
            watch.Hours = Enumerable.Range(0, TurnHelper.TurnMax + 1).Select(i => Kit.Text("Hours", watch.Small, HoursLeft(TurnHelper.TurnMax - i)).gameObject).ToArray();
            watch.HoursLarge = Enumerable.Range(0, TurnHelper.TurnMax + 1).Select(i => Kit.Text("Hours", watch.Large, HoursLeft(TurnHelper.TurnMax - i)).gameObject).ToArray();
            watch.LittleSpinToMin = Kit.Image("LittleMinuteHand", watch.Small).gameObject;
            watch.SpinToMin = Kit.Image("MinuteHand", watch.Large).gameObject;
            watch.TurnEndText = Kit.Text("TurnEnd", watch.Large, "An hour went by.").gameObject;
            watch.DayEndText = Kit.Text("DayEnd", watch.Large, "The day is over.").gameObject;
            return watch;
        }

        private static string HoursLeft(int hours)
        {
            // Only 1 takes the singular, so 0 gives "0 hours left".
            return hours == 1 ? "1 hour left" : hours + " hours left";
        }

        private static void BuildOptions(GameObject hud)
        {
            // The OptionsModule is a root object; its panel, built by MenuScene under the HUD, is
            // shown or hidden by the Options button.
            var options = Kit.Add<OptionsModule>("OptionsModule");
            var panel = MenuScene.OptionsPanel(options, hud);
            Kit.Button("Options", hud, () => panel.SetActive(!panel.activeSelf));
        }

        private static AlphaFadeOut Fade(string name, GameObject parent, float seconds)
        {
            // The fade image starts inactive, and FadeTime is in seconds.
            var fade = Kit.Image(name, parent, false).gameObject.AddComponent<AlphaFadeOut>();
            fade.FadeTime = seconds;
            return fade;
        }

        private static JournalNotify Notify(string name, GameObject parent)
        {
            var image = Kit.Image(name, parent);
            var audio = image.gameObject.AddComponent<AudioSource>();
            // The notify sound clip takes the image's own name and lasts 0.5 seconds.
            audio.clip = Kit.Clip(name, 0.5f);
            return image.gameObject.AddComponent<JournalNotify>();
        }

        /// A slideshow of three placeholder slides; without an OnFinish of its own it rewinds and hides when done.
        private static GameObject Slideshow(string name, GameObject parent, AlphaFadeOut fade, UnityAction onFinish)
        {
            // new float[3] is three zero delays, so every slide uses the common 1.5-second delay.
            // The first slide does not fade and the next two do. The slideshow starts active only
            // when it has an onFinish.
            var player = Kit.Slideshow(name, parent, 1.5f, new float[3], new[] { false, true, true }, fade, onFinish != null);
            if (onFinish != null)
                player.OnFinish.AddListener(onFinish);
            else
                player.OnFinish.AddListener(() => { player.Reset(); player.gameObject.SetActive(false); });
            return player.gameObject;
        }

        private static void EnsureSaveFileManager()
        {
            if (UnityEngine.Object.FindObjectOfType<SaveFileManager>() == null)
                Kit.Add<SaveFileManager>("SaveFileManager");
        }
    }

    /// Keeps a piece slot's name on the piece it shows (the journal's and the store's slots change pieces as the game goes),
    /// so a user can type `click Dice` or `click BuyDice`; a journal slot's label says which piece its image shows,
    /// and an empty slot, whose image is off, takes no clicks.
    public class PieceSlotName : MonoBehaviour
    {
        public Text Label;

        private void LateUpdate()
        {
            // A journal slot has a GamePieceButton and a store slot does not, which picks the
            // branch.
            var piece = GetComponent<GamePieceButton>();
            if (piece != null)
            {
                // Whether the slot's Image is enabled decides whether it counts as filled; an
                // empty slot is named "Empty", its label is cleared, and its Button is disabled.
                var shown = GetComponent<Image>().enabled;
                gameObject.name = shown ? piece.WhichGamePiece.ToString() : "Empty";
                Label.text = shown ? piece.WhichGamePiece.ToString() : string.Empty;
                GetComponent<Button>().enabled = shown;
                return;
            }
            var buy = GetComponent<BuyGamePieceButton>();
            // A store slot becomes "Buy" plus its piece. GetComponentInChildren with
            // includeInactive searches the slot first, which has no Text, and then its children,
            // so it finds the price text and names it, for example, "DicePrice".
            gameObject.name = "Buy" + buy.WhichPiece;
            GetComponentInChildren<Text>(true).gameObject.name = buy.WhichPiece + "Price";
        }
    }
}
