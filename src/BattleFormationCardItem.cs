/*
 * A Unity UI component for one slot of a battle formation grid, showing a base card, stack card,
 * creature or creature part while holding that slot's battle stats and driving its visuals.
 * ChangeCard (or SetAsCreaturePart for part slots) assigns myCard, which the stat, damage and grid
 * methods all read. ReceiveDamage and ReceiveHealing change the runtime stats, but ReceiveDamage
 * leaves the bar alone; it is redrawn when BattleManager raises onUpdateHealthBars, which the slot
 * listens to only while enabled. Death goes through KillCard to an optional fade and then
 * deactivation, and the remaining methods are coroutine-driven flashes, tilts, shakes and fades,
 * several of them skipped when BattleManager's showBattleAnimation is off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BattleFormationCardItem : MonoBehaviour
{

	public AnimationCurve animCurve;
	
	/// <summary>
	/// Range box sizes: the square size is used for creatures, stack cards and as the reset in
	/// ChangeCard, and base cards get the double-width size.
	/// </summary>
	Vector2 rangeBoxOrigSize = new Vector2(34,34);
	Vector2 rangeBoxStretchedSize = new Vector2(68,34);
	public Image colorOverlay;
	public Image buffAttackColorOverlay;
	public Image buffDefenseColorOverlay;
	public GameObject shadowQuad;
	
	public GameObject myCreatureCardImageContainer;
	public Image myCreatureCardImage;
	public Image myCreatureCardBackground;
	public Slider myCardHealthBar;
	public Image myCardHealthFill;
	public Slider myCreatureHealthBar;
	public Text myStackCardQuantityText;
	public Image[] myRarityStars;
	public CreatureHeartsManager myCreatureHearts;
	public Image myRangeBox;
	public Image myRangeIcon;
	public Text myCardLevelText;
	
	[HideInInspector]
	public Image myCardImage;
	
	Sprite blankCardSprite;
	
	[HideInInspector]
	public CardBattleStateType myBattleState;
	public Animator myAnimator;
	public AnimationClip cardAttackAnimation;
	public GridPosition myGridPosition;
	public EvolutionDotManager evolveDots;

	public bool IsPlayerTeam { get; private set; }
	
	public Card myCard;
	
	public Card MyCard
	{
		get{ return myCard; }
	}

	
	
	public BattleFormationCardItem MyTargetCardItem
	{
		get
		{
			return myTargetCardItem;
		}
		set
		{
			myTargetCardItem = value;
		}
	}
	private BattleFormationCardItem myTargetCardItem;
	
	/// <summary>
	/// Runtime stats copied from myCard in ChangeCard and then lowered or raised in battle; myCard
	/// keeps the starting values used as maxima, floors and ratio denominators, and health here may
	/// go below zero.
	/// </summary>
	int currentHealth; //there are some weird things having to do with NOT letting the health drop to negatives, not sure how to do this elegantly
	int currentAttack;
	int currentDefense;
	
	public BattleFormationCardItem MyCreatureParentCardItem
	{
		get
		{
			return myCreatureParentCardItem;
		}
		set
		{
			myCreatureParentCardItem = value;
		}
	}
	/// <summary>
	/// Points to the slot itself for a creature, to the owning creature slot for a part, and is
	/// null after Awake.
	/// </summary>
	BattleFormationCardItem myCreatureParentCardItem;
	/// <summary>
	/// Created empty for creatures in ChangeCard; KillCard walks it to disable every part of a
	/// dying creature.
	/// </summary>
	List<BattleFormationCardItem> myCreaturePartItems;
	
	public List<BattleFormationCardItem> MyCreaturePartItems
	{
		get
		{
			return myCreaturePartItems;
		}
		set
		{
			myCreaturePartItems = value;
		}
	}
	
	public int CurrentHealth
	{
		get
		{
			return currentHealth;
		}
		set
		{
			currentHealth = value;
		}
	}
	
	public int CurrentDefense
	{
		get
		{
			return currentDefense;
		}
		set
		{
			currentDefense = value;
		}
	}
	
	public int CurrentAttack
	{
		get
		{
			return currentAttack;
		}
		set
		{
			currentAttack = value;
		}
	}
	
	int currentStackCardQuantity;
	
	public int CurrentStackCardQuantity
	{
		get
		{
			return currentStackCardQuantity;
		}
		set
		{
			currentStackCardQuantity = value;
			// Only stack cards react: the count label is shown clamped at zero, and the card image
			// alpha comes from GameManager.GetStackCardVisibility for the new count.
			if(myCard.cardType == CardType.StackCard)
			{
				myStackCardQuantityText.gameObject.SetActive(true);
				myStackCardQuantityText.text = Mathf.Max(0,currentStackCardQuantity).ToString();
				myCardImage.color = new Color(myCardImage.color.r, myCardImage.color.g, myCardImage.color.b, SingletonPersistent<GameManager>.Instance.GetStackCardVisibility(currentStackCardQuantity));
				
			}
		}
	}
	
	void Awake()
	{
		// The image's starting sprite is kept as the blank sprite that ChangeCard restores for
		// empty slots.
		myCardImage = GetComponent<Image>();
		blankCardSprite = myCardImage.sprite;
		myCardImage.color = new Color(1,1,1,0); //fade in
		// Overlays are hidden through their CanvasRenderer alpha so their colours stay set for
		// later flashes.
		colorOverlay.canvasRenderer.SetAlpha(0);
		buffAttackColorOverlay.canvasRenderer.SetAlpha(0);
		buffDefenseColorOverlay.canvasRenderer.SetAlpha(0);
		
		myCardImage.enabled = false;
		shadowQuad.SetActive(false);
		myCardHealthBar.gameObject.SetActive(false);
		myCreatureHealthBar.gameObject.SetActive(false);
		myBattleState = CardBattleStateType.None;
		myCreatureParentCardItem = null;
		myStackCardQuantityText.gameObject.SetActive(false);
		myRangeBox.gameObject.SetActive(true);
		myRangeBox.gameObject.SetActive(false);
		// GetComponentsInChildren skips inactive objects, so this cache only covers children
		// active right now; ChangeCard refreshes it after toggling children.
		canvases = GetComponentsInChildren<CanvasRenderer>();
	}
	
	void OnEnable()
	{
		// Paired with OnDisable so hidden or dead slots stop receiving health-bar redraws.
		BattleManager.onUpdateHealthBars += UpdateHealthBar;

	}
	
	void OnDisable()
	{
		BattleManager.onUpdateHealthBars -= UpdateHealthBar;
	}

	public void ChangeCard(Card newCard, int playerIndex)
	{
		//reset back to normal size
		myCard = newCard;
		myRangeBox.rectTransform.sizeDelta = rangeBoxOrigSize;
		// Player index 0 marks the player team, which flips the direction of HitTilt and
		// AttackTilt.
		IsPlayerTeam = playerIndex == 0;

		//make it look blank for now, until we actually add sprites
		if(newCard.cardType == CardType.None)
		{
			myCardImage.sprite = blankCardSprite;
			myCardImage.color = new Color(1,1,1,0);
			myCardImage.enabled = false;
			shadowQuad.SetActive(false);
			myBattleState = CardBattleStateType.None;
			myCardHealthBar.gameObject.SetActive(false);
			myCreatureHealthBar.gameObject.SetActive(false);
			myStackCardQuantityText.gameObject.SetActive(false);
			myCreatureHearts.ClearCreatureHearts();
			myRangeBox.gameObject.SetActive(false);
			myCreatureCardImageContainer.SetActive(false);
		}
		else
		{
			currentHealth = myCard.health;
			currentDefense = myCard.defense;
			currentAttack = myCard.attack;
			myBattleState = CardBattleStateType.Alive;
			
			//Colour the health bar
			Color color = SingletonPersistent<GameManager>.Instance.factionColors[(int)myCard.faction];
			// Faction colour pushed a quarter of the way to white, e.g. pure red (1,0,0) becomes
			// (1,0.25,0.25).
			color = Color.Lerp(color, Color.white, .25f);
			myCardHealthFill.color = color;
			
			if(newCard.cardType == CardType.Creature)
			{
				currentHealth = myCard.health; //creatures need to know their health in advance before the parts are generated
				
				myCreatureParentCardItem = this; //set creature parent as itself because it's a creature

				//hide card image
				myCardImage.enabled = false;
				shadowQuad.SetActive(false);
				myCardImage.color = new Color(1,1,1,0);

				//show creature image
				RectTransform containerRect = (RectTransform)myCreatureCardImageContainer.transform;
				myCreatureCardImageContainer.SetActive(true);
				
				// The sprite table is indexed by card ID and level minus one, so a level 1
				// creature uses column 0 and level must be at least 1.
				myCreatureCardImage.sprite = SingletonPersistent<GameManager>.Instance.creatureSprites[myCard.cardID,newCard.level-1];
				
				//size the image to its creatureWidth/creatureHeight
				containerRect.sizeDelta = new Vector2((myCard.creatureWidth * 125), myCard.creatureHeight * 165);
				
				
				myCreaturePartItems = new List<BattleFormationCardItem>();
				
				//if it's in the player's formation, move the pivot top left so that it's in the right spot
				if(transform.parent.name == "PlayerFormationGrid")
				{
					containerRect.pivot = new Vector2(0,1);
					containerRect.anchorMin = new Vector2(0,1);
					containerRect.anchorMax = new Vector2(0,1);
				}
				
				myCreatureHearts.DisplayCreatureHearts(newCard.creatureDurability, newCard.level);
				myRangeBox.gameObject.SetActive(false);
			}
			else
			{
				myCardImage.enabled = true;
				myCreatureCardImageContainer.SetActive(false);
				myRangeBox.gameObject.SetActive(true);
				myRangeIcon.sprite = SingletonPersistent<GameManager>.Instance.rangeIconSprites[(int)myCard.range];
				if(newCard.cardType == CardType.BaseCard)
				{
					// The player's own cards and both PVP battle types use cardSprites; other
					// opponents show collectionSprites instead.
					if(playerIndex == 0 || 
					Singleton<BattleManager>.Instance.currentBattleType == BattleType.PVPCreatureBattle || 
					Singleton<BattleManager>.Instance.currentBattleType == BattleType.PVPEventBattle
					)
					{
						myCardImage.sprite = SingletonPersistent<GameManager>.Instance.cardSprites[myCard.cardID];
					}
					else
					{
						myCardImage.sprite = SingletonPersistent<GameManager>.Instance.collectionSprites[myCard.cardID];
					}
					
					//rarity
					for(int i = 0; i < myRarityStars.Length; i++)
					{
						// With rarity 3 and five stars, stars 0 to 2 are enabled and 3 to 4
						// disabled.
						if(i < newCard.rarity)
						{
							myRarityStars[i].enabled = true;
						}
						else
						{
							myRarityStars[i].enabled = false;
						}
					}
					
					myCardImage.color = Color.white;
					
					
					myRangeBox.rectTransform.sizeDelta = rangeBoxStretchedSize;
					
					//leave until we have art for Base cards at higher levels
					myCardLevelText.enabled = true;
					myCardLevelText.text = myCard.level.ToString();
					
					//colour range box in faction colour
					myRangeBox.color = SingletonPersistent<GameManager>.Instance.factionColors[(int)newCard.faction];
					
					//set number of evolution dots
					evolveDots.gameObject.SetActive(true);
					evolveDots.SetColors(myCard.faction, myCard.evolution);
					
				}
				else //it's a stack card
				{
					myCardImage.sprite = SingletonPersistent<GameManager>.Instance.stackCardSprites[myCard.cardID];

					myRangeBox.rectTransform.sizeDelta = rangeBoxOrigSize;
					myCardLevelText.enabled = false;
					myRangeBox.color = GameManager.stackCardColor;

					evolveDots.gameObject.SetActive(false);

					for(int i = 0; i < myRarityStars.Length; i++)
					{
						myRarityStars[i].enabled = false;
					}
				}
				
				myCreatureHearts.ClearCreatureHearts();
			}
		}
		canvases = GetComponentsInChildren<CanvasRenderer>();
	}
	
	public void SetAsCreaturePart(BattleFormationCardItem parentCardItem)
	{
		myCreatureParentCardItem = parentCardItem;
		
		myCardImage.enabled = false;
		shadowQuad.SetActive(false);
		myCardImage.color = new Color(1,1,1,0);
		
		myBattleState = CardBattleStateType.Alive;
		
		//creature part card to signal that it's part of an attached card
		myCard = new Card();
		myCard.cardType = CardType.CreaturePart;
	}
	
	public void ChangeGridPosition( GridPosition newPosition )
	{
		myGridPosition = newPosition;
		
		// Only base cards fade by row: rows 0 and 1 stay opaque, row 2 is half, row 3 is 20% and
		// any deeper row is invisible, and the stars get the same colour; this overrides the white
		// set in ChangeCard.
		if(myCard.cardType == CardType.BaseCard)
		{
			Color targetColor = Color.white;
			if(myGridPosition.row == 2)
			{
				//Set to half opacity
				targetColor = new Color(1, 1, 1, .5f);
			}
			else if(myGridPosition.row == 3)
			{
				//Set to 20% opacity
				targetColor = new Color(1, 1, 1, .2f);
			}
			else if(myGridPosition.row > 3)
			{
				//Set to 0% opacity
				targetColor = new Color(1, 1, 1, 0);
			}
			
			myCardImage.color = targetColor;
			
			for(int i = 0; i < myRarityStars.Length; i++)
			{
				myRarityStars[i].color = targetColor;
			}
		}
	}
	
	public void ChangeGridPosition( int rowPosition, int columnPosition )
	{
		GridPosition newPosition = new GridPosition(rowPosition, columnPosition);
		ChangeGridPosition(newPosition);
	}
	
	public void MoveCard( Vector2 newPosition )
	{
		if(Singleton<BattleManager>.Instance.showBattleAnimation)
		{
			// Stopping the running tween first keeps an earlier move from fighting the new one; z
			// is kept in both paths.
			iTween.Stop(gameObject);
			iTween.MoveTo(gameObject,  iTween.Hash("position", new Vector3(newPosition.x, newPosition.y, transform.localPosition.z), "time", SingletonPersistent<GameManager>.Instance.cardMoveTime, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
		}
		else
		{
			transform.localPosition = new Vector3(newPosition.x, newPosition.y, transform.localPosition.z);
		}
	}
	
	public void ReceiveDamage( int damageAmount )
	{
		// Damage only applies to living slots.
		if(myBattleState == CardBattleStateType.None || myBattleState == CardBattleStateType.Dying || myBattleState == CardBattleStateType.Dead)
		{
			return;
		}

		currentHealth -= damageAmount;
		
		if(myCard.cardType == CardType.StackCard)
		{
			// Each stack member is worth stackCardHealthPerCard health. With 10 per card, 3
			// members and 30 health, a 12 damage hit leaves 18; since 2*10 >= 18 the count becomes
			// 18/10+1 = 2 and attack becomes twice the base.
			if((currentStackCardQuantity - 1)* SingletonPersistent<GameManager>.Instance.stackCardHealthPerCard >= currentHealth )
			{
				CurrentStackCardQuantity = (currentHealth / SingletonPersistent<GameManager>.Instance.stackCardHealthPerCard) + 1;
				currentAttack = myCard.attack * currentStackCardQuantity;
			}
			
			//Stack card loses some defense each time it is hit
			currentDefense = Mathf.Max(myCard.defense * CurrentStackCardQuantity/2, currentDefense - Mathf.Max(0, 10 - damageAmount));
		}
		else
		{
			//Cards start to lose defense the more damage they take
			currentDefense = Mathf.Max(myCard.defense/2, currentDefense - Mathf.Max(0, 10 - damageAmount));
		}
		
		//server handles nullification of cards
		if(!SingletonPersistent<GameManager>.Instance.serverBattle)
		{
			if(currentHealth <= 0)
			{
				KillCard();
			}
		}
	}
	
	public void ReceiveHealing(float healPercentage)
	{
		if(myBattleState == CardBattleStateType.None || myBattleState == CardBattleStateType.Dying || myBattleState == CardBattleStateType.Dead)
		{
			return;
		}
		
		//for only base cards so far
		if(myCard.cardType == CardType.BaseCard)
		{
			// Heal is a share of max health, rounded and capped: 0.25 of 100 at 80 health gives
			// min(105,100) = 100.
			int healAmount= Mathf.RoundToInt(healPercentage * myCard.health);
			currentHealth = Mathf.Min(currentHealth + healAmount, myCard.health);
			
			Slider health = (myCard.cardType == CardType.Creature) ? myCreatureHealthBar : myCardHealthBar;
			// Healing animates the bar at once instead of waiting for onUpdateHealthBars; a
			// full-health target snaps without a tween.
			StartCoroutine(AnimateHealthBar(health, (float)currentHealth/(float)myCard.health));
		}
		
	}
	
	public void KillCard()
	{
		if(myCard.cardType == CardType.Creature)
		{
			// Parts are set to None as well as deactivated so they also ignore later damage and
			// redraws.
			myCreatureHealthBar.gameObject.SetActive(false);
			for(int i = 0; i < myCreaturePartItems.Count; i++)
			{
				myCreaturePartItems[i].myBattleState = CardBattleStateType.None;
				myCreaturePartItems[i].gameObject.SetActive(false);
			}
		}
		
		// Dying blocks further damage, healing and bar redraws while the fade runs.
		myBattleState = CardBattleStateType.Dying;
		myCardHealthBar.gameObject.SetActive(false);

		if(Singleton<BattleManager>.Instance.showBattleAnimation)
		{
			StartCoroutine(KillCardAnimation());
		}
		else
		{
			HideCard();
		}
	}
	
	IEnumerator KillCardAnimation()
	{
		FadeOutCard();
		// Waits the same time FadeOutCard gives the cross-fade before deactivating.
		yield return new WaitForSeconds(SingletonPersistent<GameManager>.Instance.cardDeathFadeTime);
		HideCard();
	}
	
	
	public void UpdateHealthBar( bool updateHealthBar ) //normally, the healthbar would have been updated in receivedamage, but we run into issues when we use coroutines on cards that may die because this script gets disabled
	{
		// Skips slots that are not alive, are at full health, or are creature parts, whose health
		// lives on the parent.
		if(myBattleState == CardBattleStateType.None || myBattleState == CardBattleStateType.Dying || myBattleState == CardBattleStateType.Dead || currentHealth == myCard.health || myCard.cardType == CardType.CreaturePart)
		{
			return;
		}

		Slider health = (myCard.cardType == CardType.Creature) ? myCreatureHealthBar : myCardHealthBar;
		StartCoroutine(AnimateHealthBar(health, (float)currentHealth/(float)myCard.health));
	}
	
	IEnumerator AnimateHealthBar(Slider healthBar, float target)
	{
		healthBar.gameObject.SetActive(true);
		//Animate healthbar slider
		if(healthBar.value != target)
		{
			//Only animate when the health is moving towards less than 100%
			if(target < 1)
			{
				float start = healthBar.value;
				float duration = .2f;
				float t = 0;
				while(t < duration)
				{
					healthBar.value = Mathf.Lerp(start, target, t/duration);
					t += Time.deltaTime;
					yield return null;
				}
				
				
			}
			healthBar.value = target;
		}
	}

	public void PlayAttackAnimation()
	{
		if(Singleton<BattleManager>.Instance.showBattleAnimation)
		{
			// Restarting from normalized time 0 on layer 0 replays the attack clip even if it is
			// already playing.
			myAnimator.Play("CardAttack", 0, 0);
		}
	}
	
	public void PlayDefendAnimation()
	{
		// Defending reuses the attack animation.
		PlayAttackAnimation();
	}
	
	
	public void ShowAttackBuff(bool show)
	{
		buffAttackColorOverlay.gameObject.SetActive(show);
	}

	public void ShowDefenseBuff(bool show)
	{
		buffDefenseColorOverlay.gameObject.SetActive(show);
	}
	
	
	public void FlashBuffColors( float alpha, float time )
	{
		buffAttackColorOverlay.color = Color.white;
		buffDefenseColorOverlay.color = Color.white;
		buffAttackColorOverlay.canvasRenderer.SetAlpha(alpha);
		buffDefenseColorOverlay.canvasRenderer.SetAlpha(alpha);
		StartCoroutine( FlashColorAnimBuffs( alpha, time ) );
	}
	
	IEnumerator FlashColorAnimBuffs( float alpha, float time )
	{
		for(float t = 0; t < time; t+= Time.deltaTime)
		{
			// Alpha falls linearly from the given value toward zero; after the loop both overlays
			// are zeroed and cleared.
			buffAttackColorOverlay.canvasRenderer.SetAlpha(alpha - alpha * (t/time));
			buffDefenseColorOverlay.canvasRenderer.SetAlpha(alpha - alpha * (t/time));
			yield return null;
		}
		
		buffAttackColorOverlay.canvasRenderer.SetAlpha(0f);
		buffDefenseColorOverlay.canvasRenderer.SetAlpha(0f);
		buffAttackColorOverlay.color = Color.clear;
		buffDefenseColorOverlay.color = Color.clear;
	}

	public void FlashColor( Color color, float alpha, float time )
	{
		colorOverlay.color = color;
		colorOverlay.canvasRenderer.SetAlpha(alpha);
		StartCoroutine( FlashColorAnim( alpha, time ) );
	}
	
	IEnumerator FlashColorAnim( float alpha, float time )
	{
		for(float t = 0; t < time; t+= Time.deltaTime)
		{
			// Linear fade of the hit overlay; the final call guarantees it ends fully hidden even
			// if the last frame overshoots.
			colorOverlay.canvasRenderer.SetAlpha(alpha - alpha * (t/time));
			yield return null;
		}
		
		colorOverlay.canvasRenderer.SetAlpha(0f);
	}
	
	public void FlashFactionColor( float alpha, float time )
	{
		FlashBuffColors(alpha, time);
	}
	
	public void HitFlash()
	{
		// Red flash at 0.6 alpha lasting cardDeathFlashTime.
		FlashColor(Color.red, 0.6f, SingletonPersistent<GameManager>.Instance.cardDeathFlashTime);
	}
	
	public void HitTilt()
	{
		// Player slots tilt the opposite way from enemy slots.
		int dir = IsPlayerTeam ? -1 : 1; 
		TiltAnim( Vector3.zero, new Vector3(10 * dir,10 * dir,0), .5f );
	}
	
	
	Vector3 tiltStartOffset;
	IEnumerator tiltAnim = null;
	
	public void AttackTilt()
	{
		int dir = IsPlayerTeam ? -1 : 1; 
		Vector3 offset = new Vector3(0, 20 * dir, 0);
		TiltAnim( offset, new Vector3(-20 * dir,0,0), SingletonPersistent<GameManager>.Instance.projectileMoveTime );
	}
	
	public void TiltAnim( Vector3 offset, Vector3 angle, float time )
	{
		// A tilt already in progress is stopped and the slot put back to its pre-tilt place and
		// zero rotation first, so back-to-back tilts do not drift.
		if(tiltAnim != null) 
		{
			StopCoroutine(tiltAnim);
			transform.localPosition = tiltStartOffset;
			transform.localRotation = Quaternion.identity;
		}
		tiltStartOffset = transform.localPosition;
		tiltAnim = TiltingAnim( offset, angle, time );
		StartCoroutine( tiltAnim );
	}
	
	IEnumerator TiltingAnim( Vector3 offset, Vector3 angle, float time )
	{
		Vector3 startPos = transform.localPosition;
		Vector3 targetPos = startPos + offset;
		Vector3 startAngle = transform.localEulerAngles;
		
		offset = targetPos - startPos;
		// The angle argument becomes relative to the current rotation, and the curve value scales
		// both offset and rotation each frame.
		angle -= startAngle;
		for(float t = 0; t < time; t += Time.deltaTime)
		{
			float u = animCurve.Evaluate(t/time);
			transform.localPosition = startPos + offset * u;
			transform.localEulerAngles = startAngle + angle * u;
			yield return null;
		}
		
		// Always ends back at the start position with no rotation, whatever the curve's last
		// value.
		transform.localPosition = startPos;
		transform.localRotation = Quaternion.identity;
		
		tiltAnim = null;
	}
	
	public void ShakeCard()
	{
		FlashColor(Color.red, 0.5f, .5f);
		StartCoroutine(ShakeAnim(20f, .5f));
	}
	
	IEnumerator ShakeAnim( float angle, float time)
	{
		for(float t = 0; t < time; t += Time.deltaTime)
		{
			// The sine argument runs from 0 to 40 radians, about six swings around the y axis of
			// up to the given angle.
			transform.localRotation = Quaternion.Euler(0, Mathf.Sin(t/time * 40) * angle, 0);
			yield return null;
		}
		transform.localRotation = Quaternion.identity;
	}
	
	void FadeOutCard()
	{
		// Only the card image itself cross-fades, ignoring time scale, over cardDeathFadeTime.
		myCardImage.CrossFadeAlpha(0f, SingletonPersistent<GameManager>.Instance.cardDeathFadeTime, true);
	}
	
	void HideCard()
	{
		gameObject.SetActive(false);
	}

	public void FadeIntoFormation(float delay, float time, float yOffset)
	{
		StartCoroutine( FadingIntoFormation( delay, time, yOffset ) );
	}
	
	IEnumerator FadingIntoFormation( float delay, float time, float yOffset )
	{
		// The delay is counted down frame by frame in scaled time.
		while(delay > 0)
		{
			delay -= Time.deltaTime;
			yield return null;
		}
		
		Vector3 pos = transform.localPosition;
		pos.y += yOffset;
		// The move runs alongside while this coroutine waits for the fade to finish.
		StartCoroutine(Auto.MoveFrom(transform, pos, time, Ease.CubeOut));
		yield return StartCoroutine( FadeCanvas( time, 0, 1 ) );
	}
	
	IEnumerator FadeCanvas( float time, float from, float to )
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			// Linear blend from start to end alpha over the time, then set exactly to the end
			// value.
			SetAlpha(from + (to - from) * (t/time) );
			yield return null;
		}
		SetAlpha(to);
	}
	
	public void FadeOutOfFormation( float time )
	{
		// Coroutines cannot start on an inactive object, so an already hidden slot is left alone.
		if(gameObject.activeSelf)
		{
			//I need to reset colorOverlay here or there'll be a hitflash shown on the fadeout..
			colorOverlay.color = new Color(0,0,0,0);
			StartCoroutine( FadeOutOfFormationAnim(time) );
		}
	}
	
	IEnumerator FadeOutOfFormationAnim( float time )
	{
		yield return StartCoroutine( FadeCanvas( time, 1, 0 ) );
		// Deactivation also triggers OnDisable, unsubscribing from health-bar updates.
		gameObject.SetActive(false);
	}
	
	CanvasRenderer[] canvases;
	
	public void SetAlpha(float alpha)
	{
		// Applies to the cached renderers only, so children that were inactive at the last
		// ChangeCard or Awake keep their alpha.
		for(int i = 0; i < canvases.Length; i++)
		{
			canvases[i].SetAlpha(alpha);
		}
	}
}
