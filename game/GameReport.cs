/*
 * Accumulates game statistics as plain public integer counters that gameplay code updates by
 * calling one method per event. DefeatEnemy routes each defeat first to the grand total, then
 * either to the boss count or to a subtype group total plus one specific counter chosen by
 * sub-subtype. CastPower and UseWeapon raise a per-power or per-weapon count and pass the new
 * value to UpdateFavoritePower or UpdateFavoriteWeapon, which keep a running maximum and the id
 * that reached it. The other methods add to or raise one or two counters, and nothing in the class
 * resets them.
 */
using System;

[Serializable]
public class GameReport
{
    public int enemiesDefeatedGoblinArchers;
    public int enemiesDefeatedGoblins;
    public int enemiesDefeatedGooblins;
    public int enemiesDefeatedUndeadGoblins;
    /// <summary>
    /// The group total rises for every non-boss defeat of this subtype, including sub-subtypes not
    /// matched in DefeatEnemy, so it can exceed the sum of the specific counters above; the other
    /// Total fields follow the same rule.
    /// </summary>
    public int enemiesDefeatedTotalGoblins;

    public int enemiesDefeatedUndreads;
    public int enemiesDefeatedCharredZombie;
    public int enemiesDefeatedGhouls;
    public int enemiesDefeatedCryptOKnights;
    public int enemiesDefeatedTotalGhouls;

    public int enemiesDefeatedSingingBansheesOfDoom;
    public int enemiesDefeatedCryingBansheesOfSorrow;
    public int enemiesDefeatedPsychoBansheesOfHate;
    public int enemiesDefeatedManiacalBansheesOfDeath;
    public int enemiesDefeatedTotalBanshees;

    public int enemiesDefeatedTrolls;
    public int enemiesDefeatedMagicalFatties;
    public int enemiesDefeatedBigFatBowlers;
    public int enemiesDefeatedTotalTrolls;

    public int enemiesDefeatedCursingDemons;
    public int enemiesDefeatedDemonsAid;
    public int enemiesDefeatedRockDemons;
    public int enemiesDefeatedArchDemons;
    public int enemiesDefeatedTotalDemons;

    public int enemiesDefeatedOrkishOrcs;
    public int enemiesDefeatedOrcsShaman;
    public int enemiesDefeatedOrcsChieftain;
    public int enemiesDefeatedDreadOrcs;
    public int enemiesDefeatedTotalOrcs;

    public int enemiesDefeatedGreenDragons;
    public int enemiesDefeatedTotalDragons;

    public int enemiesDefeatedGlamazons;
    public int enemiesDefeatedGlamazonsSniper;
    public int enemiesDefeatedGlamazonsFaery;
    public int enemiesDefeatedGlamazonians;
    public int enemiesDefeatedTotalGlamazons;

    public int enemiesDefeatedEvilSnowmen;
    public int enemiesDefeatedGreatBallsOfFire;
    public int enemiesDefeatedBallLightning;
    public int enemiesDefeatedTotalGolems;

    /// <summary>
    /// Bosses are counted here instead of in any group, since DefeatEnemy returns right after this
    /// increment.
    /// </summary>
    public int enemiesDefeatedBosses;

    /// <summary>
    /// Counts every DefeatEnemy call, bosses included.
    /// </summary>
    public int enemiesDefeatedTotal;

    /// <summary>
    /// Per-power cast counts, indexed by spell id 0 (powerCastFirst) through 11 (powerCastLast) in
    /// declaration order.
    /// </summary>
    public int powerCastFirst;
    public int powerCastLeftColumn1;
    public int powerCastRightColumn1;
    public int powerCastLeftColumn2;
    public int powerCastRightColumn2;
    public int powerCastLeftColumn3;
    public int powerCastRightColumn3;
    public int powerCastLeftColumn4;
    public int powerCastRightColumn4;
    public int powerCastLeftColumn5;
    public int powerCastRightColumn5;
    public int powerCastLast;

    /// <summary>
    /// Highest single-power count reached so far, with favoritePower holding the spell id that
    /// reached it; on a tie the power that most recently reached that count takes over.
    /// </summary>
    public int powerCastMax;
    public int favoritePower;


    /// <summary>
    /// Per-weapon use counts, one for each eWeaponTypes member handled in UseWeapon.
    /// </summary>
    public int usedWeaponWithWeaponBat;
    public int usedWeaponWithWeaponSword;
    public int usedWeaponWithWeaponHammer;
    public int usedWeaponWithWeaponAxe;
    public int usedWeaponWithWeaponPistol;
    public int usedWeaponWithWeaponSMG;
    public int usedWeaponWithWeaponShattergun;
    public int usedWeaponWithWeaponWoodStaff;
    public int usedWeaponWithWeaponBladedStaff;
    public int usedWeaponWithWeaponBoneStaff;

    /// <summary>
    /// Running maximum of the use counters above; favoriteWeapon holds the eWeaponTypes value cast
    /// to int.
    /// </summary>
    public int usedWeaponMax;
    public int favoriteWeapon;


    public int damageDoneWithWeaponBat;
    public int damageDoneWithWeaponSword;
    public int damageDoneWithWeaponHammer;
    public int damageDoneWithWeaponAxe;
    public int damageDoneWithWeaponPistol;
    public int damageDoneWithWeaponSMG;
    public int damageDoneWithWeaponShattergun;
    public int damageDoneWithWeaponWoodStaff;
    public int damageDoneWithWeaponBladedStaff;
    public int damageDoneWithWeaponBoneStaff;


    /// <summary>
    /// Sum of all damage passed to DoDamage, including hits with no weapon, so it can exceed the
    /// sum of the per-weapon fields.
    /// </summary>
    public int damageDoneTotal;

    public int itemsBoughtQuantity;
    public int itemsSoldQuantity;

    public int goldGathered;
    public int goldSpent;
    /// <summary>
    /// Largest wallet amount passed to UpdateGoldMax, kept as a high-water mark.
    /// </summary>
    public int goldInWalletMax;

    public int potionsTakenHealth;
    public int potionsTakenMana;
    public int potionsGivenToCompanions;

    public int chestsOpened;
    public int barrelsDestroyed;
    public int portalsUsed;

    public int knockedOutTimes;
    /// <summary>
    /// Whole milliseconds summed from frame deltas in UpdateTimeInGame.
    /// </summary>
    public int timeInGame;
    /// <summary>
    /// Sum of the integer parts of distances given to Walk, in whatever unit the caller passes.
    /// </summary>
    public int milesWalked;

    public int questsCompleted;

    /// <summary>
    /// Classifies a defeated entity by its subtype, then by its sub-subtype, raising the matching
    /// group total and specific counter.
    /// </summary>
    public virtual void DefeatEnemy(EntityMain enemyEntityMain)
    {
        enemiesDefeatedTotal++;

        // The boss check comes before the subtype chain, so a boss never reaches any group
        // counter.
        if (enemyEntityMain.IsABoss()) { enemiesDefeatedBosses++; return; }

        int subType = enemyEntityMain.entitySubType;
        int subSubType = enemyEntityMain.entitySubSubType;

        // An unknown subtype falls through every branch, and only the grand total changes.
        if (subType == EntityTypes.ENEMY_SUBTYPE_GOBLIN)
        {
            enemiesDefeatedTotalGoblins++;
            if (subSubType == EntityTypes.ENEMY_GOBLIN_SUBSUBTYPE_ARCHER) enemiesDefeatedGoblinArchers++;
            else if (subSubType == EntityTypes.ENEMY_GOBLIN_SUBSUBTYPE_GOBLIN) enemiesDefeatedGoblins++;
            else if (subSubType == EntityTypes.ENEMY_GOBLIN_SUBSUBTYPE_GOOBLIN) enemiesDefeatedGooblins++;
            else if (subSubType == EntityTypes.ENEMY_GOBLIN_SUBSUBTYPE_UNDEAD) enemiesDefeatedUndeadGoblins++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_GHOUL)
        {
            enemiesDefeatedTotalGhouls++;
            if (subSubType == EntityTypes.ENEMY_GHOUL_SUBSUBTYPE_GHOUL) enemiesDefeatedGhouls++;
            else if (subSubType == EntityTypes.ENEMY_GHOUL_SUBSUBTYPE_UNDREAD) enemiesDefeatedUndreads++;
            else if (subSubType == EntityTypes.ENEMY_GHOUL_SUBSUBTYPE_CHARRED) enemiesDefeatedCharredZombie++;
            else if (subSubType == EntityTypes.ENEMY_GHOUL_SUBSUBTYPE_CRYPT_O_KNIGHT) enemiesDefeatedCryptOKnights++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_BANSHEE)
        {
            enemiesDefeatedTotalBanshees++;
            if (subSubType == EntityTypes.ENEMY_BANSHEE_SUBSUBTYPE_SINGING_OF_DOOM) enemiesDefeatedSingingBansheesOfDoom++;
            else if (subSubType == EntityTypes.ENEMY_BANSHEE_SUBSUBTYPE_CRYING_OF_SORROW) enemiesDefeatedCryingBansheesOfSorrow++;
            else if (subSubType == EntityTypes.ENEMY_BANSHEE_SUBSUBTYPE_PSYCHO_OF_HATE) enemiesDefeatedPsychoBansheesOfHate++;
            else if (subSubType == EntityTypes.ENEMY_BANSHEE_SUBSUBTYPE_MANIACAL_OF_DEATH) enemiesDefeatedManiacalBansheesOfDeath++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_TROLL)
        {
            enemiesDefeatedTotalTrolls++;
            if (subSubType == EntityTypes.ENEMY_TROLL_SUBSUBTYPE_TROLL) enemiesDefeatedTrolls++;
            else if (subSubType == EntityTypes.ENEMY_TROLL_SUBSUBTYPE_THROWING) enemiesDefeatedBigFatBowlers++;
            else if (subSubType == EntityTypes.ENEMY_TROLL_SUBSUBTYPE_MAGIC) enemiesDefeatedMagicalFatties++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_DEMON)
        {
            enemiesDefeatedTotalDemons++;
            if (subSubType == EntityTypes.ENEMY_DEMON_SUBSUBTYPE_CURSING) enemiesDefeatedCursingDemons++;
            else if (subSubType == EntityTypes.ENEMY_DEMON_SUBSUBTYPE_DEMONAID) enemiesDefeatedDemonsAid++;
            else if (subSubType == EntityTypes.ENEMY_DEMON_SUBSUBTYPE_ROCK) enemiesDefeatedRockDemons++;
            else if (subSubType == EntityTypes.ENEMY_DEMON_SUBSUBTYPE_ARCH) enemiesDefeatedArchDemons++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_DRAGON)
        {
            enemiesDefeatedTotalDragons++;
            // Only the green sub-subtype has its own counter; other dragons raise just the dragon
            // total.
            if (subSubType == EntityTypes.ENEMY_DRAGON_SUBSUBTYPE_GREEN) enemiesDefeatedGreenDragons++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_ORC)
        {
            enemiesDefeatedTotalOrcs++;
            if (subSubType == EntityTypes.ENEMY_ORC_SUBSUBTYPE_ORKISH) enemiesDefeatedOrkishOrcs++;
            else if (subSubType == EntityTypes.ENEMY_ORC_SUBSUBTYPE_SHAMAN) enemiesDefeatedOrcsShaman++;
            else if (subSubType == EntityTypes.ENEMY_ORC_SUBSUBTYPE_CHIEFTAIN) enemiesDefeatedOrcsChieftain++;
            else if (subSubType == EntityTypes.ENEMY_ORC_SUBSUBTYPE_DREAD) enemiesDefeatedDreadOrcs++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_GLAMAZON)
        {
            enemiesDefeatedTotalGlamazons++;
            if (subSubType == EntityTypes.ENEMY_GLAMAZON_SUBSUBTYPE_GLAMAZON) enemiesDefeatedGlamazons++;
            else if (subSubType == EntityTypes.ENEMY_GLAMAZON_SUBSUBTYPE_SNIPER) enemiesDefeatedGlamazonsSniper++;
            else if (subSubType == EntityTypes.ENEMY_GLAMAZON_SUBSUBTYPE_FAERY) enemiesDefeatedGlamazonsFaery++;
            else if (subSubType == EntityTypes.ENEMY_GLAMAZON_SUBSUBTYPE_GLAMAZONIAN) enemiesDefeatedGlamazonians++;
        }
        else if (subType == EntityTypes.ENEMY_SUBTYPE_GOLEM)
        {
            enemiesDefeatedTotalGolems++;
            if (subSubType == EntityTypes.ENEMY_GOLEM_SUBSUBTYPE_EVIL_SNOWMAN) enemiesDefeatedEvilSnowmen++;
            else if (subSubType == EntityTypes.ENEMY_GOLEM_SUBSUBTYPE_GREAT_BALLS_OF_FIRE) enemiesDefeatedGreatBallsOfFire++;
            else if (subSubType == EntityTypes.ENEMY_GOLEM_SUBSUBTYPE_BALL_LIGHTNING) enemiesDefeatedBallLightning++;
        }
    }
    /// <summary>
    /// Counts one cast of the power at spellID and offers the new count to UpdateFavoritePower.
    /// </summary>
    public virtual void CastPower(int spellID)
    {
        int powerCastQuantity = 0;

        // BURNING MANA ACHIEVEMENT Check
        AchievementController.GetInstance().TriggerBurningMana();

        // The achievement trigger above runs for any spellID, even one this switch does not match.
        switch (spellID)
        {
            // Pre-increment stores the count after this cast, e.g. a power cast twice before
            // yields 3.
            case 0: powerCastQuantity = ++powerCastFirst; break;
            case 1: powerCastQuantity = ++powerCastLeftColumn1; break;
            case 2: powerCastQuantity = ++powerCastRightColumn1; break;
            case 3: powerCastQuantity = ++powerCastLeftColumn2; break;
            case 4: powerCastQuantity = ++powerCastRightColumn2; break;
            case 5: powerCastQuantity = ++powerCastLeftColumn3; break;
            case 6: powerCastQuantity = ++powerCastRightColumn3; break;
            case 7: powerCastQuantity = ++powerCastLeftColumn4; break;
            case 8: powerCastQuantity = ++powerCastRightColumn4; break;
            case 9: powerCastQuantity = ++powerCastLeftColumn5; break;
            case 10: powerCastQuantity = ++powerCastRightColumn5; break;
            case 11: powerCastQuantity = ++powerCastLast; break;
        }

        // Still 0 only when spellID is outside 0 to 11, so unknown ids change no counter and no
        // favourite.
        if (powerCastQuantity <= 0) return;

        UpdateFavoritePower(spellID, powerCastQuantity);
    }
    /// <summary>
    /// Makes spellID the favourite when its count equals or beats the running maximum; for example
    /// with powerCastMax 4 held by spell 2, spell 7 reaching 4 becomes the favourite and
    /// powerCastMax stays 4.
    /// </summary>
    public virtual void UpdateFavoritePower(int spellID, int newQuantiy)
    {
        if (newQuantiy < powerCastMax) return;
        powerCastMax = newQuantiy;
        favoritePower = spellID;
    }

    /// <summary>
    /// Counts one use of the weapon's type and offers the new count to UpdateFavoriteWeapon.
    /// </summary>
    public virtual void UseWeapon(Weapon weapon)
    {
        // A null weapon returns before the achievement trigger, so it neither counts nor triggers.
        if (weapon == null) return;

        // BULLY ACHIEVEMENT Check
        AchievementController.GetInstance().TriggerBully();

        int weaponUsageQuantity = 0;

        eWeaponTypes weaponType = weapon.getWeaponType();

        switch (weaponType)
        {
            case eWeaponTypes.BAT: weaponUsageQuantity = ++usedWeaponWithWeaponBat; break;
            case eWeaponTypes.SWORD: weaponUsageQuantity = ++usedWeaponWithWeaponSword; break;
            case eWeaponTypes.HAMMER: weaponUsageQuantity = ++usedWeaponWithWeaponHammer; break;
            case eWeaponTypes.AXE: weaponUsageQuantity = ++usedWeaponWithWeaponAxe; break;
            case eWeaponTypes.PISTOL: weaponUsageQuantity = ++usedWeaponWithWeaponPistol; break;
            case eWeaponTypes.SMG: weaponUsageQuantity = ++usedWeaponWithWeaponSMG; break;
            case eWeaponTypes.SHATTERGUN: weaponUsageQuantity = ++usedWeaponWithWeaponShattergun; break;
            case eWeaponTypes.WOOD_STAFF: weaponUsageQuantity = ++usedWeaponWithWeaponWoodStaff; break;
            case eWeaponTypes.BLADED_STAFF: weaponUsageQuantity = ++usedWeaponWithWeaponBladedStaff; break;
            case eWeaponTypes.BONE_STAFF: weaponUsageQuantity = ++usedWeaponWithWeaponBoneStaff; break;
        }

        // Zero means the type matched no case, leaving the favourite untouched.
        if (weaponUsageQuantity <= 0) return;
        // The favourite is stored as the enum's integer value, so renumbering eWeaponTypes changes
        // what a stored favoriteWeapon refers to.
        int weaponTypeInt = (int)weaponType;
        UpdateFavoriteWeapon(weaponTypeInt, weaponUsageQuantity);
    }

    /// <summary>
    /// Same tie rule as UpdateFavoritePower: a count equal to usedWeaponMax moves the favourite to
    /// weaponType.
    /// </summary>
    public virtual void UpdateFavoriteWeapon(int weaponType, int newUsedQuantity)
    {
        if (newUsedQuantity < usedWeaponMax) return;
        usedWeaponMax = newUsedQuantity;
        favoriteWeapon = weaponType;
    }

    /// <summary>
    /// Adds damage to the total before looking at the weapon, then to the counter for the weapon's
    /// type when one is given; a negative damage value lowers both.
    /// </summary>
    public virtual void DoDamage(int playerSubSubType, int damage, Weapon weapon)
    {
        damageDoneTotal += damage;

        if (weapon == null) return;


        eWeaponTypes weaponType = weapon.getWeaponType();

        switch (weaponType)
        {
            case eWeaponTypes.BAT: damageDoneWithWeaponBat += damage; break;
            case eWeaponTypes.SWORD: damageDoneWithWeaponSword += damage; break;
            case eWeaponTypes.HAMMER: damageDoneWithWeaponHammer += damage; break;
            case eWeaponTypes.AXE: damageDoneWithWeaponAxe += damage; break;
            case eWeaponTypes.PISTOL: damageDoneWithWeaponPistol += damage; break;
            case eWeaponTypes.SMG: damageDoneWithWeaponSMG += damage; break;
            case eWeaponTypes.SHATTERGUN: damageDoneWithWeaponShattergun += damage; break;
            case eWeaponTypes.WOOD_STAFF: damageDoneWithWeaponWoodStaff += damage; break;
            case eWeaponTypes.BLADED_STAFF: damageDoneWithWeaponBladedStaff += damage; break;
            case eWeaponTypes.BONE_STAFF: damageDoneWithWeaponBoneStaff += damage; break;
        }
    }

    /// <summary>
    /// Adds the item count and the gold paid in one call.
    /// </summary>
    public virtual void BuyItems(int quantity, int gold)
    {
        itemsBoughtQuantity += quantity;
        goldSpent += gold;
    }

    public virtual void SellItem(int quantity)
    {
        itemsSoldQuantity += quantity;
    }

    public virtual void PickupGold(int quantity)
    {
        goldGathered += quantity;
    }

    /// <summary>
    /// Only strictly greater values move the mark; equal or smaller amounts leave it as it is.
    /// </summary>
    public virtual void UpdateGoldMax(int newVal)
    {
        if (newVal <= goldInWalletMax) return;
        goldInWalletMax = newVal;
    }

    public virtual void TakePotionHealth()
    {
        potionsTakenHealth++;
    }

    public virtual void TakePotionMana()
    {
        potionsTakenMana++;
    }

    public virtual void GivePotionToCompanion()
    {
        potionsGivenToCompanions++;
    }

    public virtual void OpenChest()
    {
        chestsOpened++;
    }

    public virtual void DestroyBarrel()
    {
        barrelsDestroyed++;
    }

    public virtual void UsePortal()
    {
        portalsUsed++;
    }

    public virtual void KnockedOut()
    {
        knockedOutTimes++;
    }

    /// <summary>
    /// Adds the current frame's Time.deltaTime as truncated milliseconds, e.g. 0.0167 s adds 16, so
    /// calling it once per frame accumulates play time and calling it twice in a frame counts that
    /// frame twice.
    /// </summary>
    public virtual void UpdateTimeInGame()
    {
        int deltaMilli = (int)(UnityEngine.Time.deltaTime * 1000);
        timeInGame += deltaMilli;
    }

    /// <summary>
    /// Truncates each distance before adding, so 2.9 adds 2 and any value below 1 adds nothing.
    /// </summary>
    public virtual void Walk(float distance)
    {
        int distanceInt = (int)(distance);
        milesWalked += distanceInt;
    }

    public virtual void CompleteQuest()
    {
        questsCompleted++;
    }
}
