/*
 * Returns a vehicle price from a case-insensitive table keyed by model name, falling back to a
 * per-class default and then a fixed 20000 when the model is unknown. Both tables are built lazily
 * by Init, which each public entry point calls first. SetOnline lets other code add or override
 * model prices at runtime. All state is static and shared, so an override lasts for the rest of
 * the process.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds no per-instance state; every member works on the static tables below.
/// </summary>
public static class ConcesAutoPrices
{
    // Prix par modèle (noms de modèles, casse ignorée)
    private static Dictionary<string, int> _online;
    /// <summary>
    /// Default price by class id, consulted only when the model name is empty or absent from the
    /// model table; ids not listed here get 20000.
    /// </summary>
    private static Dictionary<int, int> _classDefault;
    /// <summary>
    /// Guards Init so the tables are built once; it turns true only after both dictionaries are
    /// filled.
    /// </summary>
    private static bool _inited;

    /// <summary>
    /// Public so callers can build the tables early; GetPriceFor and SetOnline call it themselves
    /// when needed.
    /// </summary>
    public static void Init()
    {
        // Repeated calls return at once, so overrides made through SetOnline are not wiped by a
        // later Init.
        if (_inited) return;

        // Only the class ids listed have an entry; any other id is priced by the final 20000 in
        // GetClassFallback.
        _classDefault = new Dictionary<int, int>
        {
            {0, 15000},   // Compacts
            {1, 30000},   // Sedans
            {2, 45000},   // SUVs
            {3, 50000},   // Coupes
            {4, 65000},   // Muscle
            {5, 180000},  // Sports Classics
            {6, 250000},  // Sports
            {7, 600000},  // Super
            {11, 30000},  // Utility
            {12, 26000}   // Vans
        };

        // The comparer makes lookups case-insensitive; index-style initializers assign rather than
        // add, so a name listed twice keeps its last value instead of throwing.
        _online = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["blista"] = 16000,
            ["panto"] = 85000,
            ["issi2"] = 18000,
            ["brioso"] = 155000,
            ["brioso2"] = 610000,
            ["weevil"] = 870000,
            ["prairie"] = 25000,
            ["asbo"] = 408000,
            ["kanjo"] = 580000,
            ["dilettante"] = 25000,
            ["rhapsody"] = 140000,
            ["issi3"] = 360000,
            ["brioso3"] = 457000,
            ["schafter2"] = 65000,
            ["schafter5"] = 116000,
            ["tailgater"] = 55000,
            ["tailgater2"] = 1495000,
            ["superd"] = 250000,
            ["cognoscenti"] = 254000,
            ["cognoscenti2"] = 558000,
            ["primo"] = 9000,
            ["primo2"] = 100000,
            ["fugitive"] = 24000,
            ["asterope"] = 26000,
            ["intruder"] = 16000,
            ["stafford"] = 1272000,
            ["cinquemila"] = 1740000,
            ["glendale"] = 20000,
            ["glendale2"] = 520000,
            ["stanier"] = 10000,
            ["stratum"] = 10000,
            ["romero"] = 45000,
            ["baller"] = 90000,
            ["baller2"] = 100000,
            ["baller3"] = 149000,
            ["baller4"] = 247000,
            ["baller6"] = 374000,
            ["baller7"] = 890000,
            ["rocoto"] = 85000,
            ["granger"] = 35000,
            ["granger2"] = 1200000,
            ["gresley"] = 29000,
            ["rebla"] = 1170000,
            ["landstalker"] = 58000,
            ["landstalker2"] = 1220000,
            ["seminole"] = 30000,
            ["seminole2"] = 678000,
            ["novak"] = 608000,
            ["cavalcade"] = 60000,
            ["cavalcade2"] = 60000,
            ["iwagen"] = 1720000,
            ["patriot"] = 50000,
            ["patriot2"] = 609000,
            ["xls"] = 253000,
            ["xls2"] = 522000,
            ["fq2"] = 50000,
            ["habanero"] = 42000,
            ["serrano"] = 99000,
            ["zion"] = 50000,
            ["zion2"] = 65000,
            ["felon"] = 90000,
            ["felon2"] = 95000,
            ["sentinel"] = 95000,
            ["sentinel2"] = 60000,
            ["sentinel3"] = 650000,
            ["cogcabrio"] = 185000,
            ["f620"] = 80000,
            ["previon"] = 1490000,
            ["windsor"] = 845000,
            ["windsor2"] = 900000,
            ["oracle"] = 80000,
            ["oracle2"] = 82000,
            ["exemplar"] = 205000,
            ["jackal"] = 60000,
            ["blade"] = 160000,
            ["buccaneer"] = 29000,
            ["buccaneer2"] = 335000,
            ["chino"] = 225000,
            ["chino2"] = 190000,
            ["clique"] = 909000,
            ["coquette3"] = 695000,
            ["dominator"] = 35000,
            ["dominator2"] = 315000,
            ["dominator3"] = 725000,
            ["dominator7"] = 1775000,
            ["dukes"] = 62000,
            ["dukes2"] = 665000,
            ["dukes3"] = 378000,
            ["ellie"] = 623500,
            ["gauntlet"] = 32500,
            ["gauntlet2"] = 615000,
            ["gauntlet3"] = 615000,
            ["gauntlet4"] = 745000,
            ["gauntlet5"] = 815000,
            ["hustler"] = 625000,
            ["impaler"] = 331835,
            ["moonbeam"] = 32500,
            ["moonbeam2"] = 370000,
            ["phoenix"] = 20000,
            ["picador"] = 9000,
            ["ruiner"] = 10000,
            ["ruiner2"] = 5745600,
            ["sabregt"] = 15000,
            ["sabregt2"] = 490000,
            ["slamvan"] = 49500,
            ["slamvan2"] = 49950,
            ["stallion"] = 71000,
            ["tampa"] = 995000,
            ["tulip"] = 718000,
            ["vamos"] = 596000,
            ["vigero2"] = 1947000,
            ["yosemite"] = 485000,
            ["yosemite2"] = 700000,
            ["btype"] = 1000000,
            ["btype3"] = 982000,
            ["casco"] = 904400,
            ["cheetah2"] = 865000,
            ["coquette2"] = 665000,
            ["gt500"] = 785000,
            ["infernus2"] = 915000,
            ["jb700"] = 475000,
            ["jb7002"] = 1475000,
            ["mamba"] = 995000,
            ["manana"] = 10000,
            ["manana2"] = 925000,
            ["michelli"] = 1225000,
            ["monroe"] = 490000,
            ["peyote"] = 38000,
            ["peyote3"] = 620000,
            ["pigalle"] = 400000,
            ["rapidgt3"] = 885000,
            ["retinue"] = 615000,
            ["retinue2"] = 1615000,
            ["savestra"] = 990000,
            ["stinger"] = 850000,
            ["stingergt"] = 875000,
            ["stingertt"] = 2380000,
            ["swinger"] = 909000,
            ["torero"] = 998000,
            ["toreador"] = 3660000,
            ["tornado"] = 30000,
            ["tornado2"] = 30000,
            ["tornado5"] = 375000,
            ["turismo2"] = 2845000,
            ["viseris"] = 875000,
            ["z190"] = 900000,
            ["ztype"] = 950000,
            ["deluxo"] = 4721500,
            ["alpha"] = 150000,
            ["banshee"] = 105000,
            ["banshee2"] = 565000,
            ["bestiagts"] = 610000,
            ["buffalo"] = 35000,
            ["buffalo2"] = 96000,
            ["buffalo3"] = 356000,
            ["carbonizzare"] = 195000,
            ["comet2"] = 100000,
            ["comet3"] = 710000,
            ["comet4"] = 710000,
            ["comet5"] = 1145000,
            ["comet6"] = 1879000,
            ["comet7"] = 2098000,
            ["coquette"] = 138000,
            ["cypher"] = 1550000,
            ["drafter"] = 718000,
            ["elegy"] = 95000,
            ["elegy2"] = 95000,
            ["feltzer2"] = 145000,
            ["flashgt"] = 1675000,
            ["furoregt"] = 448000,
            ["fusilade"] = 36000,
            ["imorgon"] = 2165000,
            ["italigto"] = 1965000,
            ["italirsx"] = 2645000,
            ["jester"] = 240000,
            ["jester2"] = 350000,
            ["jester3"] = 790000,
            ["jugular"] = 1225000,
            ["khamelion"] = 100000,
            ["kuruma"] = 95000,
            ["kuruma2"] = 525000,
            ["locust"] = 1625000,
            ["lynx"] = 1735000,
            ["massacro"] = 275000,
            ["massacro2"] = 385000,
            ["neo"] = 1875000,
            ["neon"] = 1500000,
            ["ninef"] = 120000,
            ["ninef2"] = 130000,
            ["omnis"] = 701000,
            ["paragon"] = 905000,
            ["paragon2"] = 905000,
            ["pariah"] = 1420000,
            ["penumbra"] = 24000,
            ["penumbra2"] = 1380000,
            ["raiden"] = 1375000,
            ["rapidgt"] = 140000,
            ["rapidgt2"] = 158000,
            ["remus"] = 1370000,
            ["revolter"] = 1610000,
            ["ruston"] = 430000,
            ["schafter3"] = 116000,
            ["schlagen"] = 1300000,
            ["schwarzer"] = 80000,
            ["sentinelsg4"] = 1300000,
            ["seven70"] = 697000,
            ["sultan"] = 12000,
            ["sultan2"] = 171000,
            ["sultanrs"] = 795000,
            ["surano"] = 110000,
            ["sugoi"] = 1218000,
            ["vectre"] = 1785000,
            ["verlierer2"] = 695000,
            ["vstr"] = 1285000,
            ["zr350"] = 1615000,
            ["adder"] = 1000000,
            ["autarch"] = 1955000,
            ["cheetah"] = 650000,
            ["cyclone"] = 1890000,
            ["deveste"] = 1795000,
            ["entityxf"] = 795000,
            ["entity2"] = 2305000,
            ["entity3"] = 2350000,
            ["emerus"] = 2750000,
            ["fmj"] = 1750000,
            ["furia"] = 2750000,
            ["ignus"] = 2765000,
            ["infernus"] = 440000,
            ["italigts"] = 2380000,
            ["krieger"] = 2875000,
            ["lm87"] = 2915000,
            ["nero"] = 1440000,
            ["nero2"] = 2045000,
            ["osiris"] = 1950000,
            ["penetrator"] = 880000,
            ["pfister811"] = 1135000,
            ["prototipo"] = 2700000,
            ["reaper"] = 1595000,
            ["s80"] = 2575000,
            ["sc1"] = 1603000,
            ["t20"] = 2200000,
            ["taipan"] = 1980000,
            ["tempesta"] = 1329000,
            ["tezeract"] = 2825000,
            ["thrax"] = 2325000,
            ["tigon"] = 2310000,
            ["torero2"] = 2890000,
            ["turismor"] = 500000,
            ["tyrant"] = 2515000,
            ["tyrus"] = 2550000,
            ["vacca"] = 240000,
            ["vagner"] = 1535000,
            ["vigilante"] = 3750000,
            ["visione"] = 2250000,
            ["voltic"] = 150000,
            ["voltic2"] = 3830000,
            ["xa21"] = 2375000,
            ["zentorno"] = 725000,
            ["zorrusso"] = 1925000,

            // Utility / div
            ["sadler"] = 35000,
            ["bobcatxl"] = 23000,
            ["contender"] = 250000,
            ["slamtruck"] = 1310000,
            ["docktug"] = 5000,
            ["tractor2"] = 2000,

            // Vans / bus
            ["bison"] = 30000,
            ["bison2"] = 30000,
            ["bison3"] = 30000,
            ["burrito"] = 13000,
            ["burrito2"] = 13000,
            ["burrito3"] = 13000,
            ["burrito4"] = 13000,
            ["gburrito2"] = 195000,
            ["minivan"] = 30000,
            ["minivan2"] = 330000,
            ["moonbeam"] = 32500,
            ["moonbeam2"] = 370000,
            ["paradise"] = 25000,
            ["pony"] = 13000,
            ["pony2"] = 13000,
            ["rumpo"] = 13000,
            ["rumpo2"] = 13000,
            ["rumpo3"] = 1300000,
            ["speedo"] = 15000,
            ["speedo2"] = 15000,
            ["speedo4"] = 335000,
            ["surfer"] = 11000,
            ["surfer2"] = 11000,
            ["youga"] = 16000,
            ["youga2"] = 195000,
            ["youga3"] = 1600000
        };

        // Set only after both tables exist, so the flag never reports tables that were not built.
        _inited = true;
    }

    /// <summary>
    /// modelCode is matched against the model table; classId is used only to pick the fallback
    /// price.
    /// </summary>
    public static int GetPriceFor(string modelCode, int classId)
    {
        if (!_inited) Init();

        // Null becomes empty and surrounding spaces are dropped, so " Adder " becomes "adder" and
        // returns 1000000.
        string key = (modelCode ?? "").Trim().ToLowerInvariant();
        // An empty or whitespace-only name skips the table: GetPriceFor("", 7) returns the class 7
        // default of 600000.
        if (key.Length == 0) return GetClassFallback(classId);

        // A stored price of zero is returned as is, including zeros set through SetOnline; only a
        // name with no entry falls through to the class default.
        if (_online.TryGetValue(key, out var p) && p >= 0) return p;
        // An unlisted model with class 12 costs 26000; with class 9 it costs 20000, because class
        // 9 has no default.
        return GetClassFallback(classId);
    }

    /// <summary>
    /// Two-level fallback with no error path: any int, including a negative one, yields a price.
    /// </summary>
    private static int GetClassFallback(int classId)
    {
        if (_classDefault.TryGetValue(classId, out var v)) return v;
        // Last-resort price for classes absent from _classDefault, such as 8, 9, 10 or any id
        // above 12.
        return 20000;
    }

    /// <summary>
    /// Écrase/ajuste le prix d'un modèle (facultatif, appel externe).
    /// </summary>
    public static void SetOnline(string modelCode, int price)
    {
        // Initializing first makes the override land in the real table and stay there, since Init
        // does not rebuild once flagged.
        if (!_inited) Init();
        // Null, empty or blank names are ignored without error.
        if (string.IsNullOrWhiteSpace(modelCode)) return;
        // Stored under the trimmed lowercase name, matching how GetPriceFor builds its key;
        // negative prices are clamped, so SetOnline("Adder", -5) stores 0 and GetPriceFor("adder",
        // 7) then returns 0.
        _online[modelCode.Trim().ToLowerInvariant()] = Math.Max(0, price);
    }
}
