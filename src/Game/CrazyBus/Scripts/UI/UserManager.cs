/*
 * Keeps one player's profile in memory and writes each setter's change through to Unity's
 * PlayerPrefs: name, points, experience and level, coins, sound and shake switches, skin unlock
 * and badge states, and several play counters. GetInstance builds the single object on first use.
 * The constructor then loads every value from PlayerPrefs, using defaults for a fresh install, and
 * pushes the sound and shake switches to AudioManager. The counter setters compare their totals
 * against the tasks thresholds and move the matching isNewSkins entry from state 0 to 1.
 * hasNewSkin reports that state, and resetNewSkin or unlockSkin moves it to 2. Skins and badge
 * states are kept as "id,state" strings joined with '|', so each entry's position must match its
 * id.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using LitJson;

namespace Game.CrazyBus.Scripts.UI
{
    /// <summary>
    /// Plain class, not a MonoBehaviour, so it lives outside any scene and is reached through
    /// GetInstance; PlayerPrefs is its only storage, written key by key as values change.
    /// </summary>
    public class UserManager

    {


        /// <summary>
        /// Single shared object returned by GetInstance; it stays null until the first call.
        /// </summary>
        private static UserManager _inst;
        /// <summary>
        /// Unlock thresholds indexed by skin position: entry k is the target checked for the badge
        /// at isNewSkins[k], whose skin id is k+1.
        /// </summary>
        private int[] tasks;
        public int isSet;// 是否设置了昵称
        public bool isSignIn = false;//是否签到
        /// <summary>
        /// Player display name, loaded from the "name" key, which the constructor seeds with a pick
        /// from nameList on first run.
        /// </summary>
        string name;
        int point = 0;
        int exp = 0;
        int levels = 0;
        /// <summary>
        /// Public, so other code can change it directly, but only AddCoin and DeleteCoin save it to
        /// PlayerPrefs.
        /// </summary>
        public int coin = 0;
        /// <summary>
        /// Starts at 1 on a fresh install; it is read and written here only through getNewGuide and
        /// setNewGuide and persisted under "isNewGuide".
        /// </summary>
        int isNewGuide = 1;
        /// <summary>
        /// Kept as an int rather than a bool so it can go straight into PlayerPrefs.SetInt; the
        /// constructor converts it with Convert.ToBoolean, where any nonzero value counts as on.
        /// </summary>
        public int isSound = 1;
        public int isShake = 1;
        /// <summary>
        /// Experience needed to leave each level: exps[L] is the cost from level L to L+1. Levels
        /// therefore run from 0 to 4, and level 4 has no entry.
        /// </summary>
        int[] exps = new int[] { 300, 400, 550, 800 };
        /// <summary>
        /// One "id,state" string per skin, with ids from 1 in array order; the default gives skin 1
        /// the value 999 and every other skin 0, and unlockSkin writes 999.
        /// </summary>
        public string[] skins;
        /// <summary>
        /// Same layout as skins, holding a badge state per skin: 0 from the default, 1 once a
        /// setter finds its task met, and 2 after resetNewSkin or unlockSkin.
        /// </summary>
        public string[] isNewSkins;
        public int currentSkin = 0;
        /// <summary>
        /// totalGame, totalFirst and totalLogin each rise by one per setter call, while maxPeople
        /// only ever rises to a new record; all four feed the skin tasks.
        /// </summary>
        public int totalGame = 0;
        public int totalFirst = 0;
        public int maxPeople = 0;
        public int totalLogin = 0;
        /// <summary>
        /// Last counted login day as a yyyyMMdd string, empty until setTotalLogin first runs; it is
        /// persisted under the key "lastLoginData".
        /// </summary>
        public string lastLoginDate = string.Empty;
        public int gameCount = 0;
        public int totalPeople = 0;
        /// <summary>
        /// Passengers counted since the day last changed; it is persisted as "day|count" under
        /// "totalPeopleToday" and zeroed by DeletePeopleToday.
        /// </summary>
        public int totalPeopleToday = 0;
        public bool isLost = false;
        /// <summary>
        /// Pool of default names that RandomName draws from; it must be filled before the
        /// constructor loads the name.
        /// </summary>
        private List<string> nameList;
        /// <summary>
        /// Loads the whole profile from PlayerPrefs; through GetInstance it runs once per session.
        /// </summary>
        public UserManager()
        {
            
            // Positions 1 to 5 pair with skins 2 to 6: 5 games, maxPeople of 600 and of 900, a
            // totalFirst of 3, and 3 logins.
            tasks = new int[] { 0, 5, 600, 900, 3, 3 };
            name = string.Empty;
            nameList = new List<string>();
            nameList.Add("乘客001");
            nameList.Add("乘客002");
            nameList.Add("乘客003");
            nameList.Add("乘客004");
            nameList.Add("乘客005");
            nameList.Add("乘客006");
            nameList.Add("乘客007");
            nameList.Add("乘客008");
            nameList.Add("乘客009");
            nameList.Add("乘客010");
            nameList.Add("乘客011");
            nameList.Add("乘客012");
            nameList.Add("乘客013");
            nameList.Add("乘客014");
            nameList.Add("乘客015");
            nameList.Add("乘客016");
            nameList.Add("乘客017");
            nameList.Add("乘客018");
            nameList.Add("乘客019");
            nameList.Add("乘客020");
            nameList.Add("乘客021");
            nameList.Add("乘客022");
            nameList.Add("乘客023");
            nameList.Add("乘客024");
            nameList.Add("乘客025");
            nameList.Add("乘客026");
            nameList.Add("乘客027");
            nameList.Add("乘客028");
            nameList.Add("乘客029");
            nameList.Add("乘客030");
            nameList.Add("乘客031");
            nameList.Add("乘客032");
            nameList.Add("乘客033");
            nameList.Add("乘客034");
            nameList.Add("乘客035");
            nameList.Add("乘客036");
            nameList.Add("乘客037");
            nameList.Add("乘客038");
            nameList.Add("乘客039");
            nameList.Add("乘客040");
            nameList.Add("乘客041");
            nameList.Add("乘客042");
            nameList.Add("乘客043");
            nameList.Add("乘客044");
            nameList.Add("乘客045");
            nameList.Add("乘客046");
            nameList.Add("乘客047");
            nameList.Add("乘客048");
            nameList.Add("乘客049");
            nameList.Add("乘客050");
            nameList.Add("乘客051");
            nameList.Add("乘客052");
            nameList.Add("乘客053");
            nameList.Add("乘客054");
            nameList.Add("乘客055");
            nameList.Add("乘客056");
            nameList.Add("乘客057");
            nameList.Add("乘客058");
            nameList.Add("乘客059");
            nameList.Add("乘客060");
            nameList.Add("乘客061");
            nameList.Add("乘客062");
            nameList.Add("乘客063");
            nameList.Add("乘客064");
            nameList.Add("乘客065");
            nameList.Add("乘客066");
            nameList.Add("乘客067");
            nameList.Add("乘客068");
            nameList.Add("乘客069");
            nameList.Add("乘客070");
            nameList.Add("乘客071");
            nameList.Add("乘客072");
            nameList.Add("乘客073");
            nameList.Add("乘客074");
            nameList.Add("乘客075");
            nameList.Add("乘客076");
            nameList.Add("乘客077");
            nameList.Add("乘客078");
            nameList.Add("乘客079");
            nameList.Add("乘客080");
            nameList.Add("乘客081");
            nameList.Add("乘客082");
            nameList.Add("乘客083");
            nameList.Add("乘客084");
            nameList.Add("乘客085");
            nameList.Add("乘客086");
            nameList.Add("乘客087");
            nameList.Add("乘客088");
            nameList.Add("乘客089");
            nameList.Add("乘客090");
            nameList.Add("乘客091");
            nameList.Add("乘客092");
            nameList.Add("乘客093");
            nameList.Add("乘客094");
            nameList.Add("乘客095");
            nameList.Add("乘客096");
            nameList.Add("乘客097");
            nameList.Add("乘客098");
            nameList.Add("乘客099");
            nameList.Add("乘客100");
            nameList.Add("乘客101");
            nameList.Add("乘客102");
            nameList.Add("乘客103");
            nameList.Add("乘客104");
            nameList.Add("乘客105");
            nameList.Add("乘客106");
            nameList.Add("乘客107");
            nameList.Add("乘客108");
            nameList.Add("乘客109");
            nameList.Add("乘客110");
            nameList.Add("?");
            nameList.Add("乘客112");
            nameList.Add("乘客113");
            nameList.Add("乘客114");
            nameList.Add("乘客115");
            nameList.Add("乘客116");
            nameList.Add("乘客117");
            nameList.Add("乘客118");
            nameList.Add("乘客119");
            nameList.Add("乘客120");
            nameList.Add("乘客121");
            nameList.Add("乘客122");
            nameList.Add("乘客123");
            nameList.Add("乘客124");
            nameList.Add("乘客125");
            nameList.Add("乘客126");
            nameList.Add("乘客127");
            nameList.Add("乘客128");
            nameList.Add("乘客129");
            nameList.Add("乘客130");
            nameList.Add("乘客131");
            nameList.Add("乘客132");
            nameList.Add("乘客133");
            nameList.Add("乘客134");
            nameList.Add("乘客135");
            nameList.Add("乘客136");
            nameList.Add("乘客137");
            nameList.Add("乘客138");
            nameList.Add("乘客139");
            nameList.Add("乘客140");
            nameList.Add("2?1????");
            nameList.Add("乘客142");
            nameList.Add("乘客143");
            nameList.Add("乘客144");
            nameList.Add("乘客145");
            nameList.Add("乘客146");
            nameList.Add("乘客147");
            nameList.Add("乘客148");
            nameList.Add("乘客149");
            nameList.Add("乘客150");
            nameList.Add("乘客151");
            nameList.Add("乘客152");
            nameList.Add("乘客153");
            nameList.Add("乘客154");
            nameList.Add("乘客155");
            nameList.Add("乘客156");
            nameList.Add("乘客157");
            nameList.Add("乘客158");
            nameList.Add("??");
            nameList.Add("乘客160");
            nameList.Add("乘客161");
            nameList.Add("乘客162");
            nameList.Add("乘客163");
            nameList.Add("乘客164");
            nameList.Add("乘客165");
            nameList.Add("乘客166");
            nameList.Add("乘客167");
            nameList.Add("乘客168");
            nameList.Add("乘客169");
            nameList.Add("乘客170");
            nameList.Add("乘客171");
            nameList.Add("乘客172");
            nameList.Add("乘客173");
            nameList.Add("乘客174");
            nameList.Add("乘客175");
            nameList.Add("乘客176");
            nameList.Add("乘客177");
            nameList.Add("乘客178");
            nameList.Add("乘客179");
            nameList.Add("乘客180");
            nameList.Add("乘客181");
            nameList.Add("乘客182");
            nameList.Add("乘客183");
            nameList.Add("乘客184");
            nameList.Add("乘客185");
            nameList.Add("乘客186");
            nameList.Add("乘客187");
            nameList.Add("乘客188");
            nameList.Add("乘客189");
            nameList.Add("乘客190");
            nameList.Add("乘客191");
            nameList.Add("乘客192");
            nameList.Add("乘客193");
            nameList.Add("乘客194");
            nameList.Add("乘客195");
            nameList.Add("乘客196");
            nameList.Add("乘客197");
            nameList.Add("乘客198");
            nameList.Add("乘客199");
            nameList.Add("乘客200");
            nameList.Add("乘客201");
            nameList.Add("乘客202");
            nameList.Add("乘客203");
            nameList.Add("乘客204");
            nameList.Add("乘客205");
            nameList.Add("乘客206");
            nameList.Add("乘客207");
            nameList.Add("乘客208");
            nameList.Add("乘客209");
            nameList.Add("乘客210");
            nameList.Add("乘客211");
            nameList.Add("乘客212");
            nameList.Add("乘客213");
            nameList.Add("乘客214");
            nameList.Add("乘客215");
            nameList.Add("乘客216");
            nameList.Add("乘客217");
            nameList.Add("乘客218");
            nameList.Add("乘客219");
            nameList.Add("乘客220");
            nameList.Add("乘客221");
            nameList.Add("乘客222");
            nameList.Add("乘客223");
            nameList.Add("乘客224");
            nameList.Add("乘客225");
            nameList.Add("乘客226");
            nameList.Add("乘客227");
            nameList.Add("乘客228");
            nameList.Add("乘客229");
            nameList.Add("乘客230");
            nameList.Add("乘客231");
            nameList.Add("乘客232");
            nameList.Add("乘客233");
            nameList.Add("乘客234");
            nameList.Add("乘客235");
            nameList.Add("乘客236");
            nameList.Add("乘客237");
            nameList.Add("乘客238");
            nameList.Add("乘客239");
            nameList.Add("乘客240");
            nameList.Add("乘客241");
            nameList.Add("乘客242");
            nameList.Add("乘客243");
            nameList.Add("乘客244");
            nameList.Add("乘客245");
            nameList.Add("乘客246");
            nameList.Add("乘客247");
            nameList.Add("乘客248");
            nameList.Add("乘客249");
            nameList.Add("乘客250");
            nameList.Add("乘客251");
            nameList.Add("乘客252");
            nameList.Add("乘客253");
            nameList.Add("乘客254");
            nameList.Add("乘客255");
            nameList.Add("乘客256");
            nameList.Add("乘客257");
            nameList.Add("乘客258");
            nameList.Add("乘客259");
            nameList.Add("乘客260");
            nameList.Add("乘客261");
            nameList.Add("乘客262");
            nameList.Add("乘客263");
            nameList.Add("乘客264");
            nameList.Add("乘客265");
            nameList.Add("乘客266");
            nameList.Add("乘客267");
            nameList.Add("乘客268");
            nameList.Add("乘客269");
            nameList.Add("乘客270");
            nameList.Add("乘客271");
            nameList.Add("乘客272");
            nameList.Add("乘客273");
            nameList.Add("乘客274");
            nameList.Add("乘客275");
            nameList.Add("乘客276");
            nameList.Add("乘客277");
            nameList.Add("乘客278");
            nameList.Add("乘客279");
            nameList.Add("乘客280");
            nameList.Add("乘客281");
            nameList.Add("乘客282");
            nameList.Add("乘客283");
            nameList.Add("乘客284");
            nameList.Add("乘客285");
            nameList.Add("乘客286");
            nameList.Add("乘客287");
            nameList.Add("乘客288");
            nameList.Add("乘客289");
            nameList.Add("乘客290");
            nameList.Add("乘客291");
            nameList.Add("乘客292");
            nameList.Add("乘客293");
            nameList.Add("乘客294");
            nameList.Add("乘客295");
            nameList.Add("乘客296");
            nameList.Add("乘客297");
            nameList.Add("乘客298");
            nameList.Add("乘客299");
            nameList.Add("乘客300");
            nameList.Add("乘客301");
            nameList.Add("乘客302");
            nameList.Add("乘客303");
            nameList.Add("乘客304");
            nameList.Add("乘客305");
            nameList.Add("乘客306");
            nameList.Add("乘客307");
            nameList.Add("乘客308");
            nameList.Add("乘客309");
            nameList.Add("乘客310");
            nameList.Add("乘客311");
            nameList.Add("乘客312");
            nameList.Add("乘客313");
            nameList.Add("乘客314");
            nameList.Add("乘客315");
            nameList.Add("乘客316");
            nameList.Add("乘客317");
            nameList.Add("乘客318");
            nameList.Add("乘客319");
            nameList.Add("乘客320");
            nameList.Add("乘客321");
            nameList.Add("乘客322");
            nameList.Add("乘客323");
            nameList.Add("乘客324");
            nameList.Add("乘客325");
            nameList.Add("乘客326");
            nameList.Add("乘客327");
            nameList.Add("乘客328");
            nameList.Add("乘客329");
            nameList.Add("乘客330");
            nameList.Add("乘客331");
            nameList.Add("乘客332");
            nameList.Add("乘客333");
            nameList.Add("乘客334");
            nameList.Add("乘客335");
            nameList.Add("乘客336");
            nameList.Add("乘客337");
            nameList.Add("乘客338");
            nameList.Add("乘客339");
            nameList.Add("乘客340");
            nameList.Add("乘客341");
            nameList.Add("乘客342");
            nameList.Add("乘客343");
            nameList.Add("乘客344");
            nameList.Add("乘客345");
            nameList.Add("乘客346");
            nameList.Add("乘客347");
            nameList.Add("乘客348");
            nameList.Add("乘客349");
            nameList.Add("乘客350");
            nameList.Add("乘客351");
            nameList.Add("乘客352");
            nameList.Add("乘客353");
            nameList.Add("乘客354");
            nameList.Add("乘客355");
            nameList.Add("乘客356");
            nameList.Add("乘客357");
            nameList.Add("乘客358");
            nameList.Add("乘客359");
            nameList.Add("乘客360");
            nameList.Add("乘客361");
            nameList.Add("乘客362");
            nameList.Add("乘客363");
            nameList.Add("乘客364");
            nameList.Add("?????????");
            nameList.Add("乘客366");
            nameList.Add("乘客367");
            nameList.Add("乘客368");
            nameList.Add("乘客369");
            nameList.Add("乘客370");
            nameList.Add("乘客371");
            nameList.Add("乘客372");
            nameList.Add("乘客373");
            nameList.Add("乘客374");
            nameList.Add("乘客375");
            nameList.Add("乘客376");
            nameList.Add("乘客377");
            nameList.Add("乘客378");
            nameList.Add("乘客379");
            nameList.Add("乘客380");
            nameList.Add("乘客381");
            nameList.Add("乘客382");
            nameList.Add("乘客383");
            nameList.Add("乘客384");
            nameList.Add("乘客385");
            nameList.Add("乘客386");
            nameList.Add("乘客387");
            nameList.Add("乘客388");
            nameList.Add("乘客389");
            nameList.Add("乘客390");
            nameList.Add("乘客391");
            nameList.Add("乘客392");
            nameList.Add("乘客393");
            nameList.Add("乘客394");
            nameList.Add("乘客395");
            nameList.Add("乘客396");
            nameList.Add("乘客397");
            nameList.Add("乘客398");
            nameList.Add("乘客399");
            nameList.Add("乘客400");
            nameList.Add("乘客401");
            nameList.Add("乘客402");
            nameList.Add("乘客403");
            nameList.Add("乘客404");
            nameList.Add("乘客405");
            nameList.Add("乘客406");
            nameList.Add("乘客407");
            nameList.Add("乘客408");
            nameList.Add("乘客409");
            nameList.Add("乘客410");
            nameList.Add("乘客411");
            nameList.Add("乘客412");
            nameList.Add("乘客413");
            nameList.Add("乘客414");
            nameList.Add("乘客415");
            nameList.Add("乘客416");
            nameList.Add("乘客417");
            nameList.Add("乘客418");
            nameList.Add("乘客419");
            nameList.Add("乘客420");
            nameList.Add("乘客421");
            nameList.Add("乘客422");
            nameList.Add("乘客423");
            nameList.Add("乘客424");
            nameList.Add("乘客425");
            nameList.Add("乘客426");
            nameList.Add("乘客427");
            nameList.Add("乘客428");
            nameList.Add("乘客429");
            nameList.Add("乘客430");
            nameList.Add("乘客431");
            nameList.Add("乘客432");
            nameList.Add("乘客433");
            nameList.Add("乘客434");
            nameList.Add("乘客435");
            nameList.Add("乘客436");
            nameList.Add("乘客437");
            nameList.Add("乘客438");
            nameList.Add("乘客439");
            nameList.Add("乘客440");
            nameList.Add("乘客441");
            nameList.Add("乘客442");
            nameList.Add("乘客317");
            nameList.Add("乘客444");
            nameList.Add("乘客445");
            nameList.Add("乘客446");
            nameList.Add("乘客447");
            nameList.Add("乘客448");
            nameList.Add("乘客449");
            nameList.Add("乘客450");
            nameList.Add("乘客451");
            nameList.Add("乘客452");
            nameList.Add("乘客453");
            nameList.Add("乘客454");
            nameList.Add("乘客455");
            nameList.Add("乘客456");
            nameList.Add("乘客457");
            nameList.Add("乘客458");
            nameList.Add("乘客459");
            nameList.Add("乘客460");
            nameList.Add("乘客059");
            nameList.Add("乘客462");
            nameList.Add("乘客463");
            nameList.Add("乘客464");
            nameList.Add("乘客465");
            nameList.Add("乘客466");
            nameList.Add("乘客467");
            nameList.Add("乘客287");
            nameList.Add("乘客469");
            nameList.Add("乘客470");
            nameList.Add("乘客471");
            nameList.Add("乘客472");
            nameList.Add("乘客473");
            nameList.Add("乘客474");
            nameList.Add("乘客475");
            nameList.Add("乘客476");
            nameList.Add("乘客477");
            nameList.Add("乘客478");
            nameList.Add("乘客479");
            nameList.Add("乘客480");
            nameList.Add("乘客481");
            nameList.Add("乘客482");
            nameList.Add("乘客483");
            nameList.Add("乘客484");
            nameList.Add("乘客485");
            nameList.Add("乘客486");
            nameList.Add("乘客487");
            nameList.Add("乘客488");
            nameList.Add("乘客489");
            nameList.Add("乘客490");
            nameList.Add("乘客491");
            nameList.Add("乘客492");
            nameList.Add("乘客493");
            nameList.Add("乘客494");
            nameList.Add("乘客495");
            nameList.Add("乘客496");
            nameList.Add("乘客497");
            nameList.Add("乘客498");
            nameList.Add("乘客499");
            nameList.Add("乘客500");
            nameList.Add("乘客501");
            nameList.Add("乘客502");
            nameList.Add("乘客503");
            nameList.Add("乘客504");
            nameList.Add("乘客505");
            nameList.Add("乘客506");
            nameList.Add("乘客507");
            nameList.Add("乘客508");
            nameList.Add("乘客509");
            nameList.Add("乘客510");
            nameList.Add("乘客511");
            nameList.Add("乘客512");
            nameList.Add("乘客513");
            nameList.Add("乘客514");
            nameList.Add("乘客515");
            nameList.Add("乘客516");
            nameList.Add("乘客517");
            nameList.Add("乘客518");
            nameList.Add("乘客519");
            nameList.Add("乘客520");
            nameList.Add("乘客521");
            nameList.Add("乘客522");
            nameList.Add("乘客523");
            nameList.Add("乘客524");
            nameList.Add("乘客525");
            nameList.Add("乘客526");
            nameList.Add("乘客527");
            nameList.Add("乘客528");
            nameList.Add("乘客529");
            nameList.Add("乘客530");
            nameList.Add("乘客531");
            nameList.Add("乘客532");
            nameList.Add("乘客533");
            nameList.Add("乘客534");
            nameList.Add("乘客230");
            nameList.Add("乘客536");
            nameList.Add("乘客537");
            nameList.Add("乘客538");
            nameList.Add("乘客539");
            nameList.Add("乘客540");
            nameList.Add("乘客541");
            nameList.Add("乘客542");
            nameList.Add("乘客543");
            nameList.Add("乘客544");
            nameList.Add("乘客545");
            nameList.Add("乘客546");
            nameList.Add("乘客547");
            nameList.Add("乘客548");
            nameList.Add("乘客549");
            nameList.Add("乘客550");
            nameList.Add("乘客551");
            nameList.Add("乘客552");
            nameList.Add("乘客553");
            nameList.Add("乘客554");
            nameList.Add("乘客555");
            nameList.Add("乘客556");
            nameList.Add("乘客557");
            nameList.Add("乘客440");
            nameList.Add("乘客559");
            nameList.Add("乘客560");
            nameList.Add("乘客561");
            nameList.Add("乘客562");
            nameList.Add("乘客563");
            nameList.Add("乘客564");
            nameList.Add("乘客565");
            nameList.Add("??");
            nameList.Add("乘客567");
            nameList.Add("乘客568");
            nameList.Add("乘客569");
            nameList.Add("乘客570");
            nameList.Add("乘客011");
            nameList.Add("乘客572");
            nameList.Add("乘客573");
            nameList.Add("乘客574");
            nameList.Add("乘客575");
            nameList.Add("乘客576");
            nameList.Add("乘客577");
            nameList.Add("乘客578");
            nameList.Add("乘客579");
            nameList.Add("乘客580");
            nameList.Add("乘客581");
            nameList.Add("乘客582");
            nameList.Add("乘客583");
            nameList.Add("乘客584");
            nameList.Add("乘客585");
            nameList.Add("乘客586");
            nameList.Add("乘客587");
            nameList.Add("乘客359");
            nameList.Add("乘客589");
            nameList.Add("乘客590");
            nameList.Add("乘客591");
            nameList.Add("乘客592");
            nameList.Add("乘客593");
            nameList.Add("乘客594");
            nameList.Add("乘客595");
            nameList.Add("乘客596");
            nameList.Add("乘客597");
            nameList.Add("乘客598");
            nameList.Add("乘客556");
            nameList.Add("乘客600");
            nameList.Add("乘客601");
            nameList.Add("乘客602");
            nameList.Add("乘客603");
            nameList.Add("乘客604");
            nameList.Add("乘客605");
            nameList.Add("乘客606");
            nameList.Add("乘客607");
            nameList.Add("乘客073");
            nameList.Add("??????");
            nameList.Add("乘客610");
            nameList.Add("乘客611");
            nameList.Add("乘客612");
            nameList.Add("乘客613");
            nameList.Add("乘客614");
            nameList.Add("乘客615");
            nameList.Add("乘客616");
            nameList.Add("乘客617");
            nameList.Add("乘客618");
            nameList.Add("乘客619");
            nameList.Add("乘客620");
            nameList.Add("乘客621");
            nameList.Add("乘客622");
            nameList.Add("乘客623");
            nameList.Add("乘客624");
            nameList.Add("乘客625");
            nameList.Add("乘客626");
            nameList.Add("乘客627");
            nameList.Add("乘客628");
            nameList.Add("乘客629");
            nameList.Add("乘客630");
            nameList.Add("乘客631");
            nameList.Add("乘客632");
            nameList.Add("乘客633");
            nameList.Add("乘客634");
            nameList.Add("乘客635");
            nameList.Add("乘客636");
            nameList.Add("乘客637");
            nameList.Add("乘客638");
            nameList.Add("乘客639");
            nameList.Add("乘客640");
            nameList.Add("乘客641");
            nameList.Add("乘客642");
            nameList.Add("乘客643");
            nameList.Add("乘客644");
            nameList.Add("乘客645");
            nameList.Add("乘客646");
            nameList.Add("乘客647");
            nameList.Add("乘客648");
            nameList.Add("乘客649");
            nameList.Add("乘客650");
            nameList.Add("乘客651");
            nameList.Add("乘客652");
            nameList.Add("乘客653");
            nameList.Add("乘客654");
            nameList.Add("乘客655");
            nameList.Add("乘客656");
            // On the very first run no name is stored, so a random pool entry is saved at once;
            // later runs keep that same name.
            if (!PlayerPrefs.HasKey("name"))
            {
                PlayerPrefs.SetString("name", RandomName());
            }
            // The key exists by now, so the stored name is returned; the default argument still
            // calls RandomName, but its result is not used.
            name = PlayerPrefs.GetString("name", RandomName());
            point = PlayerPrefs.GetInt("point", 0);
            exp = PlayerPrefs.GetInt("exp", 0);
            levels = PlayerPrefs.GetInt("levels", 0);

            currentSkin = PlayerPrefs.GetInt("currentSkin", 0);
            coin = PlayerPrefs.GetInt("coin", 0);
            // Fresh-install defaults: 13 skins, with skin 1 owned (999) and the rest at 0. The ids
            // must run from 1 to 13 in order, because other methods rebuild the expected string
            // from the index.
            string skinsStr = PlayerPrefs.GetString("skins", "1,999|2,0|3,0|4,0|5,0|6,0|7,0|8,0|9,0|10,0|11,0|12,0|13,0");
            // Every one of the 13 badge states starts at 0.
            string isNewSkinStr = PlayerPrefs.GetString("isNewSkin", "1,0|2,0|3,0|4,0|5,0|6,0|7,0|8,0|9,0|10,0|11,0|12,0|13,0");
            Debug.Log("---------------------------->skin=" + skinsStr);
            // Splitting on '|' gives one "id,state" entry per skin. The arrays keep the stored
            // length, so an index past it in unlockSkin or in the task checks would throw
            // IndexOutOfRangeException.
            skins = skinsStr.Split('|');
            isNewSkins = isNewSkinStr.Split('|');

            isNewGuide = PlayerPrefs.GetInt("isNewGuide", 1);

            isSound = PlayerPrefs.GetInt("isSound", 1);
            isShake = PlayerPrefs.GetInt("isShake", 1);

            totalGame = PlayerPrefs.GetInt("totalGame", 0);
            totalFirst = PlayerPrefs.GetInt("totalFirst", 0);
            maxPeople = PlayerPrefs.GetInt("maxPeople", 0);
            totalLogin = PlayerPrefs.GetInt("totalLogin", 0);
            totalPeople = PlayerPrefs.GetInt("totalPeople", 0);
            // Stored as "day|count", for example "14|37"; only the part after '|' is parsed, so 37
            // becomes totalPeopleToday. Convert.ToInt32 throws if that part is not a number.
            string totalPeopleTodayStr = PlayerPrefs.GetString("totalPeopleToday", "01|0");
            totalPeopleToday = Convert.ToInt32(totalPeopleTodayStr.Split('|')[1]);
            // The key "lastLoginData" must stay the same as the one setTotalLogin writes, or every
            // start would count as a new day.
            lastLoginDate = PlayerPrefs.GetString("lastLoginData", string.Empty);
            // Applies the saved switches to AudioManager.instance at load time, so that object
            // must be reachable when GetInstance is first called. Convert.ToBoolean maps 0 to
            // false and any other int to true.
            AudioManager.instance.setSound(Convert.ToBoolean(isSound));
            AudioManager.instance.isShake = Convert.ToBoolean(isShake);
        }

        /// <summary>
        /// Creates the shared profile on the first call; every later call returns the same object
        /// without reading PlayerPrefs again.
        /// </summary>
        public static UserManager GetInstance()
        {
            if (_inst == null)
            {
                _inst = new UserManager();
            }
            return _inst;
        }

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so rand runs from 0 to
        /// nameList.Count - 1 and any pool entry can be chosen.
        /// </summary>
        string RandomName()
        {
            int rand = UnityEngine.Random.Range(0, nameList.Count);
            return nameList[rand];
        }

        /// <summary>
        /// Moves every badge in state 1 to state 2, marking it as seen, then saves the whole array;
        /// entries at 0 or 2 are left alone.
        /// </summary>
        public void resetNewSkin()
        {
            for (int i = 0; i < isNewSkins.Count(); i++)
            {
                // The expected string is rebuilt from the position; for example, index 2 matches
                // only "3,1", so an entry whose id differs from index + 1 is never changed.
                if (isNewSkins[i] == (i + 1) + ",1")
                {
                    isNewSkins[i] = (i + 1) + ",2";
                }
            }
            PlayerPrefs.SetString("isNewSkin", string.Join("|", isNewSkins));
        }

        /// <summary>
        /// Returns true as soon as the entry at some index i reads "(i+1),1", meaning a task was
        /// met and its badge not yet cleared by resetNewSkin. It returns false when none match or
        /// the array is empty.
        /// </summary>
        public bool hasNewSkin()
        {
            for (int i = 0; i < isNewSkins.Count(); i++)
            {
                if (isNewSkins[i] == (i + 1) + ",1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// value is the zero-based position, so unlockSkin(2) writes "3,999" to skins and "3,2" to
        /// isNewSkins. Both strings are saved, so the unlock and the cleared badge persist
        /// together.
        /// </summary>
        public void unlockSkin(int value)
        {
            skins[value] = (value + 1).ToString() + ",999";
            isNewSkins[value] = (value + 1).ToString() + ",2";
            PlayerPrefs.SetString("skins", string.Join("|", skins));
            PlayerPrefs.SetString("isNewSkin", string.Join("|", isNewSkins));
        }

        /// <summary>
        /// Counts one game and saves it. Once the count reaches tasks[1] (5), it moves skin 2's
        /// badge from "2,0" to "2,1"; the state check keeps a badge already at 1 or 2 from being
        /// set back.
        /// </summary>
        public void setTotalGame()
        {
            totalGame++;
            PlayerPrefs.SetInt("totalGame", totalGame);
            if (totalGame >= tasks[1])
            {
                if (isNewSkins[1] == "2,0")
                {
                    isNewSkins[1] = "2,1";
                    PlayerPrefs.SetString("isNewSkin", string.Join("|", isNewSkins));
                }
            }
            // skins is re-saved on every call, whether or not this method changed it.
            PlayerPrefs.SetString("skins", string.Join("|", skins));
        }

        /// <summary>
        /// Same pattern as setTotalGame, applied to totalFirst: at 3 (tasks[4]), skin 5's badge
        /// goes from "5,0" to "5,1".
        /// </summary>
        public void setTotalFirst()
        {
            totalFirst++;
            PlayerPrefs.SetInt("totalFirst", totalFirst);
            if (totalFirst >= tasks[4])
            {
                if (isNewSkins[4] == "5,0")
                {
                    isNewSkins[4] = "5,1";
                    PlayerPrefs.SetString("isNewSkin", string.Join("|", isNewSkins));
                }
            }
            PlayerPrefs.SetString("skins", string.Join("|", skins));
        }

        /// <summary>
        /// Counts at most one login per calendar day, comparing today's local date as yyyyMMdd with
        /// lastLoginDate, so a second call on the same day does nothing. On a new day it saves both
        /// values, and at 3 logins (tasks[5]) it flags skin 6.
        /// </summary>
        public void setTotalLogin()
        {
            DateTime dateTime = System.DateTime.Now;
            // Any difference in the formatted string counts as a new day, including a device clock
            // moved backward.
            if (lastLoginDate != dateTime.ToString("yyyyMMdd"))
            {
                totalLogin++;
                PlayerPrefs.SetInt("totalLogin", totalLogin);
                lastLoginDate = dateTime.ToString("yyyyMMdd");
                PlayerPrefs.SetString("lastLoginData", lastLoginDate);
                // A new day's first start begins the day's passenger count again.
                DeletePeopleToday();
                if (totalLogin >= tasks[5])
                {
                    if (isNewSkins[5] == "6,0")
                    {
                        isNewSkins[5] = "6,1";
                        PlayerPrefs.SetString("isNewSkin", string.Join("|", isNewSkins));
                    }
                }
                PlayerPrefs.SetString("skins", string.Join("|", skins));
            }
        }
        /// <summary>
        /// Records a new best passenger count only when value beats the stored one; ties and lower
        /// values change nothing.
        /// </summary>
        public void setMaxPeople(int value)
        {

            if (value > maxPeople)
            {
                maxPeople = value;
                PlayerPrefs.SetInt("maxPeople", maxPeople);
                if (maxPeople >= tasks[2])
                {
                    if (isNewSkins[2] == "3,0")
                    {
                        isNewSkins[2] = "3,1";
                        PlayerPrefs.SetString("isNewSkin", string.Join("|", isNewSkins));
                    }
                }
                // Both thresholds are checked in the same call, so a first record of 950 flags
                // skin 3 (600) and skin 4 (900) at once.
                if (maxPeople >= tasks[3])
                {
                    if (isNewSkins[3] == "4,0")
                    {
                        isNewSkins[3] = "4,1";
                        PlayerPrefs.SetString("isNewSkin", string.Join("|", isNewSkins));
                    }
                }
                PlayerPrefs.SetString("skins", string.Join("|", skins));
            }
        }

        /// <summary>
        /// Only stores and saves the int; passing a changed value on to AudioManager during play is
        /// up to the caller.
        /// </summary>
        public void setSound(int value)
        {
            isSound = value;
            PlayerPrefs.SetInt("isSound", isSound);
        }

        public void setShake(int value)
        {
            isShake = value;
            PlayerPrefs.SetInt("isShake", isShake);
        }

        /// <summary>
        /// Saves value as given; nothing here checks it against the skins array or its unlock
        /// state.
        /// </summary>
        public void setCurrentSkin(int value)
        {
            currentSkin = value;
            PlayerPrefs.SetInt("currentSkin", currentSkin);
        }
        /// <summary>
        /// Replaces the guide flag, which starts at 1 on a fresh install.
        /// </summary>
        public void setNewGuide(int value)
        {
            isNewGuide = value;
            PlayerPrefs.SetInt("isNewGuide", isNewGuide);
        }
        public int getNewGuide()
        {
            return isNewGuide;
        }

        public string getName()
        {
            return name;
        }
        /// <summary>
        /// Overwrites the stored name, including the random default chosen by the constructor.
        /// </summary>
        public void setName(string value)
        {
            name = value;
            PlayerPrefs.SetString("name", name);
        }
        public int getPoint()
        {
            return point;
        }
        /// <summary>
        /// Replaces the point total outright; callers work out the new value themselves.
        /// </summary>
        public void setPoint(int value)
        {
            point = value;
            PlayerPrefs.SetInt("point", point);
        }
        public int getExp()
        {
            return exp;
        }
        public int getLevel()
        {
            return levels;
        }

        /// <summary>
        /// Sets exp directly, skipping the level-up and level-down checks that addExp applies.
        /// </summary>
        public void setExp(int value)
        {
            exp = value;
            PlayerPrefs.SetInt("exp", exp);
        }
        /// <summary>
        /// Adds value to exp and moves at most one level per call. For example, level 0 with exp
        /// 250 plus 100 gives 350, which meets exps[0] = 300, so exp becomes 50 at level 1. A gain
        /// of 1000 from level 0 with exp 0 leaves 700 at level 1, because the 400 needed for level
        /// 2 is not rechecked in the same call.
        /// </summary>
        public void addExp(int value)
        {
            exp += value;
            Debug.Log("1111111");
            // levels < 4 keeps exps[levels] in range; at level 4, exp simply keeps growing.
            if (levels < 4 && exp >= exps[levels])
            {
                exp = exp - exps[levels];
                addLevel();
                Debug.Log("5555555");
            }
            Debug.Log("2222222");
            // A negative result drops one level and refills exp from that lower level's cost.
            // Level 1 with exp 50 plus -100 gives -50; deleteLevel moves to level 0, and exp
            // becomes -50 + 300 = 250. At level 0 this branch is skipped, so exp can stay
            // negative.
            if (levels > 0 && levels < 5 && exp < 0)
            {

                deleteLevel();
                // getLevel now returns the lowered level, at most 3, so the index stays inside
                // exps.
                exp = getExp() + exps[getLevel()];
            }
            Debug.Log("3333333");
            // Only exp is saved here; the level is saved inside addLevel or deleteLevel.
            PlayerPrefs.SetInt("exp", exp);
        }

        /// <summary>
        /// Caps the level at 4, the number of exps entries, and saves the new level immediately.
        /// </summary>
        public void addLevel()
        {
            if (levels < 4)
            {
                levels++;
                PlayerPrefs.SetInt("levels", levels);
            }
        }

        /// <summary>
        /// Floors the level at 0; the upper bound matches the range addExp uses.
        /// </summary>
        public void deleteLevel()
        {
            if (levels > 0 && levels < 5)
            {
                levels--;
                PlayerPrefs.SetInt("levels", levels);
            }
        }
        /// <summary>
        /// Adds coinNum with no bounds check; a negative argument lowers the balance.
        /// </summary>
        public void AddCoin(int coinNum)
        {
            coin += coinNum;
            PlayerPrefs.SetInt("coin", coin);
        }

        /// <summary>
        /// Uses the same arithmetic as AddCoin, adding coinNum as given, so a lower balance comes
        /// from passing a negative argument.
        /// </summary>
        public void DeleteCoin(int coinNum)
        {
            coin = coin + coinNum;
            PlayerPrefs.SetInt("coin", coin);
        }

        /// <summary>
        /// Lifetime passenger total; unlike totalPeopleToday, no method here resets it.
        /// </summary>
        public void AddTotalPeople(int peopleNum)
        {
            totalPeople += peopleNum;
            PlayerPrefs.SetInt("totalPeople", totalPeople);
        }

        /// <summary>
        /// Adds to today's count and saves it in the "day|count" form the constructor parses; for
        /// example, day 14 with a count of 37 gives "14|37".
        /// </summary>
        public void AddPeopleToday(int peopleNum)
        {
            totalPeopleToday += peopleNum;
            PlayerPrefs.SetInt("totalPeopleToday", totalPeopleToday);        
            string[] peopleStr = new string[2];
            peopleStr[0] = System.DateTime.Now.Day.ToString();
            peopleStr[1] = totalPeopleToday.ToString();
            // This string write comes last, so "totalPeopleToday" ends up holding the "day|count"
            // string the constructor splits.
            PlayerPrefs.SetString("totalPeopleToday", string.Join("|", peopleStr));
        }

        /// <summary>
        /// Called from setTotalLogin on the first start of a new day.
        /// </summary>
        public void DeletePeopleToday()
        {         
            totalPeopleToday = 0;
            // Keeps the "day|count" shape with a zero count, so the constructor's Split('|')[1]
            // still finds a number.
            PlayerPrefs.SetString("totalPeopleToday", string.Format("{0}|0", System.DateTime.Now.Day));
        }
    }
}
