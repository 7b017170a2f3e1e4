/// <summary>
/// Labels for background music tracks and sound effects; SELabel values are passed to
/// SoundManager.PlaySE, as the menu buttons do with push and moveJoystick.
/// </summary>
public enum BGMLabel
{
    /// <summary>
    /// None is the first value, so it is the default for an unset BGMLabel.
    /// </summary>
    None, 
    kamigaminoyadorubasho_title, 
    yowanotsuki_yomichi_mainmenu, 
    uchiagehanabi_stageSelect, 
    heiannoyoi_stage1, 
    yowanotsukli_koujou_stage2, 
    bakumatsubukyoku_ikusa_stage3, 
    ryunomai_boss, 
}

public enum SELabel
{
    jump,
    attack0,
    attack1,
    getItem,
    push,
    damage,
    gameover,
    money,
    bullet,
    levelup,
    unPush,
    step,
    box,
    voice0,
    voice1,
    voice2,
    moveJoystick,
    bigFootStep,
    bigAttack,
    getKey,
    parry,
    critical,
    destroy,
    slide,
    smoke,
    tame,
    tameComplete,
    tameJump,
    enemyAttack,
    enemyAttackLow,
    useSubWepon,
    useHerb,
    useScroll,
    useWave,
    openDoor,
    chase, 
    coin, 
    coinBig,
    item, 
    burn, 
    burnWall,
    fireBullet
}
