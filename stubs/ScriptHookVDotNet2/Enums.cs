// Stand-in for the game and ScriptHookVDotNet v2: the enums the scripts name, not the real ones.
namespace GTA
{
    /// <summary>
    /// Members here take the default values 0, 1, 2 and on, not the game's control indices that
    /// ScriptHookVDotNet gives them.
    /// </summary>
    public enum Control
    {
        Context, Phone, PhoneUp, PhoneDown, PhoneLeft, PhoneRight, PhoneSelect, PhoneCancel,
        FrontendUp, FrontendDown, FrontendLeft, FrontendRight, FrontendAccept, FrontendCancel,
        FrontendLb, FrontendRb, CharacterWheel, SelectWeapon, WeaponWheelNext, WeaponWheelPrev,
        VehicleCinCam, RadioWheelLeftRight, RadioWheelUpDown, CursorScrollUp, CursorScrollDown
    }

    public enum BlipSprite { Garage }
    public enum BlipColor { Blue }
    public enum MarkerType { VerticalCylinder }
    public enum VehicleSeat { Driver }

    /// <summary>The stand-in's model table (StandIn.Sim.Models), each valued by Game.GenerateHash of its name.</summary>
    public enum VehicleHash : uint
    {
        issi2 = 0xB9CB3B69,
        panto = 0xE644E480,
        blista = 0xEB70965F,
        issi4 = 0x256E92BA,
        schafter2 = 0xB52B5113,
        primo = 0xBB6B404F,
        fugitive = 0x71CB2FFB,
        baller = 0xCFCA3668,
        granger = 0x9628879C,
        felon = 0xE8A8BDA8,
        sentinel = 0x50732C82,
        dominator = 0x04CE68AC,
        gauntlet = 0x94B395C5,
        impaler3 = 0x8D45DF49,
        ztype = 0x2D3BD401,
        monroe = 0xE62B361B,
        banshee = 0xC1E908D2,
        alpha = 0x2DB8D1AA,
        zentorno = 0xAC5DF515,
        adder = 0xB779A091,
        bati = 0xF9300CC5,
        sadler = 0xDC434E51,
        tractor2 = 0x843B73DE,
        utillitruck = 0x1ED0A534,
        speedo = 0xCFB3870C,
        burrito3 = 0x98171BD3,
        rumpo = 0x4543B74D,
    }
}
