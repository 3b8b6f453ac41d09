/*
 * Supplies the game's UI strings and level tutorial lines from per-language tables kept in static
 * arrays. init must run first: it picks one table into GameText by language and, for Japanese,
 * Korean and Chinese, loads a CJK font into FontLang. setText and text look up fixed strings by
 * their TXT index, while Tutorial scans the entries after END_TXT for the one keyed by level and
 * step. Both setText and Tutorial apply FontLang when it is set, then call Commit on the text
 * mesh.
 */
using UnityEngine;

class Lang: MonoBehaviour {	

    /// <summary>
    /// Values 0 to 10 are array indices of the fixed UI strings, which sit in the same order in
    /// every table. END_TXT (11) is not a string of its own: it is the index where tutorial entries
    /// begin, and Tutorial starts its search there.
    /// </summary>
    public enum TXT{
	    LOADING = 0,
	    LEVEL = 1,
	    GOAL = 2,
	    BEST = 3,
	    NEW_BEST = 4,	
	    BEST_SCORE = 5,
	    NEW_BEST_SCORE = 6,
	    RATE_FLUBBY = 7,
	    RATE_FLUBBY_SPIEL = 8,
	    FEEDBACK = 9,
	    FEEDBACK_TELL = 10,
	    END_TXT = 11
    }
    
    /// <summary>
    /// The first 11 entries follow TXT order; each later entry is a tutorial line written as a
    /// "level-step" key, one space, then the text with \n line breaks. A new UI string has to go
    /// before index 11 in every table, with END_TXT moved up to match.
    /// </summary>
    static string[] EN_Text = new string[]{		
        "Loading...", "Level {L}", "Goal", "Best", "New Best", "Best Score", "New Best Score", "Rate Flubby World", "If you enjoy playing Flubby World, please take a moment to rate it, tell all your friends and like us on Facebook. Thanks :) !", "Feedback - Flubby World", "Tell us what you like...",
        "1-1 DRAG and HOLD with your finger\nto draw the jump guide\n\nLET GO to make Flubby JUMP!",
        "1-2 Hey! That looks similar to\nthe wormhole Ms. Flubby fell into.\n\nLets go after her!", 
        "2-1 Flubby can jump LONG and\nSHORT by changing the\nlength and angle of the guide.",
        "2-2 Try collecting stars using\nsingle, controlled jumps.",
        "3-1 Collect the specified number\nof stars to get the Medal!",
        "4-1 Control Flubby as he\nglides down by dragging\nyour finger left and right.",
        "5-1 Reach the portal within\nthe set time to get the medal!",
        "6-1 Get Flubby to the exit within\nthe set number of jumps\nto get the medal!",
        "7-1 That's odd.\nWho dumped that\noil drum there?",
        "8-1 Look. More oil drums.\nJust dumped there.",
        "10-1 What happened to\nthis bridge?",
        "11-1 Don't touch the fire sparks!",
        "11-2 Where is all this debris coming from?\nSomething very odd is going on here.",
        "12-1 Don't get caught under\nrolling barrels!",
        "13-1 What's happened to roots\nof these trees?",
        "14-1 This was once a welcoming\ncastle full of happy flubbies.",
        "15-1 Watch out for spikes!",
        "15-2 Some spikes move\nup and down!",
        "16-1 Explore Flubby's world.\nLeft or right will lead you to the exit...\nProbably  :)",
        "17-1 There were Flubbies in\nthis cage. But they've been moved on.",
        "18-1 Who caged these\npoor Flubbies?",
        "18-2 Ms. Flubby was in\nthis cage but she's\nnot here now.",
        "19-1 Buzz saws!\nThey're gonna hurt!",
        "19-2 This mill used to give power\nto much of Flubby's world.",
        "19-3 Now it's just a death trap",
        "21-1 Look at the destruction!\nWho did this?",
        "22-1 A\nA\nA\na\na\na\na\na\na\na\na\ng\ng\ng\ng\ng\ng\ng\nh\nh\nh\nh\nh\nh\nh\nh\nh\n!\n!\n!\n!\n!",
        "22-2 Where is this place Flubby?\nHow can you stand on a cloud?",
        "22-3 Where now?\nLeap of faith I guess?",
        "22-4 Is this...\nIs this Flubby Heaven?\nOr Flubby hell?",
        "23-1 This is some weird\nalternative dimension Flubby",
        "23-2 Or maybe your just dreaming?",
        "23-3 Finally, the exit.\nLet's get out of here Flubby!",
        "24-1 Oh no!",
        "24-2 Flubby's world is being\nattacked by some kind\nof giant robot!",
        "25-1 If time is an illusion,\ncan Flubby travel through it?",
        "27-1 These poor Flubbies.\nHiding in fear. :(",
        "28-1 The fireflies will\nguide Flubby out\nof this maze.",
        "29-1 Fireflies aren't fooled\nby fake pipes!",
        "29-2 These sad Flubbies\ntaking refuge in the underworld",
        "30-1 Look out Flubby!\nIt's some sort of\nterrible fire God!"        
    };
    
    /// <summary>
    /// Same layout as the English table, but its tutorial entries stop at 6-1, so Tutorial leaves
    /// the mesh empty for any later step while this table or one of the others below is in use.
    /// </summary>
    static string[] FR_Text = new string[]{		
        "Loading...", "Level {L}", "Goal", "Best", "New Best", "Best Score", "New Best Score", "Rate Flubby World", "If you enjoy playing Flubby World, please take a moment to rate it, tell all your friends and like us on Facebook. Thanks :) !", "Feedback - Flubby World", "Tell us what you like...",
        "1-1 DRAG and HOLD with your finger\nto draw the jump guide\n\nLET GO to make Flubby JUMP!",
        "1-2 Hey! That looks similar to\nthe wormhole Ms. Flubby fell into.\n\nLets go after her!", 
        "2-1 Flubby can jump LONG and\nSHORT by changing the\nlength and angle of the guide.",
        "2-2 Try collecting stars using\nsingle, controlled jumps.",
        "3-1 Collect the specified number\nof stars to get the Medal!",
        "4-1 Control Flubby as he\nglides down by dragging\nyour finger left and right.",
        "5-1 Reach the portal within\nthe set time to get the medal!",
        "6-1 Get Flubby to the exit within\nthe set number of jumps\nto get the medal!"
    };

    static string[] IT_Text = new string[]{		
        "Loading...", "Level {L}", "Goal", "Best", "New Best", "Best Score", "New Best Score", "Rate Flubby World", "If you enjoy playing Flubby World, please take a moment to rate it, tell all your friends and like us on Facebook. Thanks :) !", "Feedback - Flubby World", "Tell us what you like...",
        "1-1 DRAG and HOLD with your finger\nto draw the jump guide\n\nLET GO to make Flubby JUMP!",
        "1-2 Hey! That looks similar to\nthe wormhole Ms. Flubby fell into.\n\nLets go after her!", 
        "2-1 Flubby can jump LONG and\nSHORT by changing the\nlength and angle of the guide.",
        "2-2 Try collecting stars using\nsingle, controlled jumps.",
        "3-1 Collect the specified number\nof stars to get the Medal!",
        "4-1 Control Flubby as he\nglides down by dragging\nyour finger left and right.",
        "5-1 Reach the portal within\nthe set time to get the medal!",
        "6-1 Get Flubby to the exit within\nthe set number of jumps\nto get the medal!"
    };
    
    static string[] DE_Text = new string[]{		
        "Loading...", "Level {L}", "Goal", "Best", "New Best", "Best Score", "New Best Score", "Rate Flubby World", "If you enjoy playing Flubby World, please take a moment to rate it, tell all your friends and like us on Facebook. Thanks :) !", "Feedback - Flubby World", "Tell us what you like...",
        "1-1 DRAG and HOLD with your finger\nto draw the jump guide\n\nLET GO to make Flubby JUMP!",
        "1-2 Hey! That looks similar to\nthe wormhole Ms. Flubby fell into.\n\nLets go after her!", 
        "2-1 Flubby can jump LONG and\nSHORT by changing the\nlength and angle of the guide.",
        "2-2 Try collecting stars using\nsingle, controlled jumps.",
        "3-1 Collect the specified number\nof stars to get the Medal!",
        "4-1 Control Flubby as he\nglides down by dragging\nyour finger left and right.",
        "5-1 Reach the portal within\nthe set time to get the medal!",
        "6-1 Get Flubby to the exit within\nthe set number of jumps\nto get the medal!"
    };
    
    static string[] SP_Text = new string[]{		
        "Loading...", "Level {L}", "Goal", "Best", "New Best", "Best Score", "New Best Score", "Rate Flubby World", "If you enjoy playing Flubby World, please take a moment to rate it, tell all your friends and like us on Facebook. Thanks :) !", "Feedback - Flubby World", "Tell us what you like...",
        "1-1 DRAG and HOLD with your finger\nto draw the jump guide\n\nLET GO to make Flubby JUMP!",
        "1-2 Hey! That looks similar to\nthe wormhole Ms. Flubby fell into.\n\nLets go after her!", 
        "2-1 Flubby can jump LONG and\nSHORT by changing the\nlength and angle of the guide.",
        "2-2 Try collecting stars using\nsingle, controlled jumps.",
        "3-1 Collect the specified number\nof stars to get the Medal!",
        "4-1 Control Flubby as he\nglides down by dragging\nyour finger left and right.",
        "5-1 Reach the portal within\nthe set time to get the medal!",
        "6-1 Get Flubby to the exit within\nthe set number of jumps\nto get the medal!"
    };
    
    /// <summary>
    /// Tutorial keys keep the same ASCII "level-step " prefix as the English table so Tutorial can
    /// match them; init loads the CJK font when this table is chosen.
    /// </summary>
    static string[] CHS_Text = new string[]{
        "载入中...", "第 {L} 关", "目标", "最好的", "新的最好的", "最好成绩", "新的最好成绩", "评价Flubby世界", "如果你喜欢玩Flubby世界，请花一点时间来评分，告诉你所有的朋友和喜欢我们的 Facebook。谢谢 ^_^！", 
        "意见反馈 - Flubby世界", "请告诉我们你喜欢什么...",
		"1-1 用手指拉住来控制Flubby的弹跳曲线，\n放开后，Flubby就会按曲线跳出。",
        "1-2 嘿！那个洞很象Flubby刚刚掉进去的，\n我们跟着她去看看！", 
        "2-1 通过改变弹跳曲线的长短和角度，\n可以控制Flubby跳近或跳远。",
        "2-2 通过控制每次的弹跳曲线来搜集星星。",
        "3-1 当搜集了一定数量的星星就可以换取徽章！",
        "4-1 当Flubby往下掉的时候，\n可以用手指左右移动来控制她。",
        "5-1 如果在一定的时间到达终点就可以换取徽章！",
        "6-1 如果Flubby在一定的弹跳次数内到\n达终点就可以换取徽章！"
    };
    
    static string[] CHT_Text = new string[]{		
        "載入中...", "第 {L} 關", "目標", "最好的", "新的最好的", "最好成績", "新的最好成績", "評價Flubby世界", "如果你喜歡玩Flubby世界，請花一點時間來評分，告訴你所有的朋友和喜歡我們的Facebook。謝謝 ^_^！", 
		"意見反饋 - Flubby世界", "請告訴我們你喜歡什麼...",
        "1-1 用手指拉住來控制Flubby的彈跳曲線，\n放開後，Flubby就會按曲線跳出。",
        "1-2 嘿！那個洞很像Flubby剛剛掉進去的，\n我們跟著她去看看！", 
        "2-1 通過改變彈跳曲線的長短和角度，\n可以控制Flubby跳近或跳遠。",
        "2-2 通過控制每次的彈跳曲線來蒐集星星。",
        "3-1 當蒐集了一定數量的星星就可以換取徽章！",
        "4-1 當Flubby往下掉的時候，\n可以用手指左右移動來控制她。",
        "5-1 如果在一定的時間到達終點就可以換取徽章！",
        "6-1 如果Flubby在一定的彈跳次數內到\n達終點就可以換取徽章！"
    };

    /// <summary>
    /// Largely mirrors the traditional Chinese table, but its tutorial lines carry no \n breaks.
    /// </summary>
    static string[] JP_Text = new string[]{		
        "載入中...", "第 {L} 關", "目標", "最好的", "新的最好的", "最好成績", "新的最好成績", "評價Flubby世界", "如果你喜歡玩Flubby世界，請花一點時間來評分，告訴你所有的朋友和喜歡我們的Facebook。謝謝 ^^！", 
		"意見反饋 - Flubby世界", "請告訴我們你喜歡什麼...",
        "1-1 用手指拉住來控制Flubby的彈跳曲線，放開後，Flubby就會按曲線跳出。",
        "1-2 嘿！那個洞很像Flubby剛剛掉進去的，我們跟著她去看看！", 
        "2-1 通過改變彈跳曲線的長短和角度，可以控制Flubby跳近或跳遠。",
        "2-2 通過控制每次的彈跳曲線來蒐集星星。",
        "3-1 當蒐集了一定數量的星星就可以換取徽章！",
        "4-1 當Flubby往下掉的時候，可以用手指左右移動來控制她。",
        "5-1 如果在一定的時間到達終點就可以換取徽章！",
        "6-1 如果Flubby在一定的彈跳次數內到達終點就可以換取徽章！"
    };

    /// <summary>
    /// Entry 1 has no {L} placeholder, unlike the same entry in the other tables.
    /// </summary>
    static string[] KO_Text = new string[]{		
        "로드 중...", "레벨", "목표", "최고", "새 최고", "최고 기록", "새 최고 기록", "Flubby World 평가하기", 
        "Flubby World를 얼마나 재미있게 즐겼는지 리뷰를 남겨주세요. 친구들에게도 추천, 페이스북 '좋아요'도 꾹 눌러주세요!", 
		"Flubby World 의견 남기기", "무엇이 좋은지 알려주세요.",
        "1-1 손가락을 밀어 점프 방향을 그린 다음\n손을 떼면 Flubby가 점프!",
        "1-2 저 웜홀은 Flubby의 연인이 떨어진 곳과\n비슷해 보이는데... 따라가요!", 
        "2-1 방향의 길이와 각도를 조절해 Flubby의\n점프를 길이를 조절하세요.",
        "2-2 매 점프를 조절해 별을 모아보세요.",
        "3-1 주어진 개수의 별을 모으면 메달 획득!",
        "4-1 손가락을 좌우로 움직여 Flubby가 떨어지는\n경로를 조절하세요.",
        "5-1 시간 내에 포탈에 도착하면 메달 획득!",
        "6-1 주어진 점프 수 내로 출구에 도착하면\n메달 획득!"
    };
	
    /// <summary>
    /// Holds the table picked by init and stays null until then, so setText, text and Tutorial
    /// throw NullReferenceException if they run before init.
    /// </summary>
    public static string[] GameText;
    /// <summary>
    /// Set only in the Japanese, Korean and Chinese cases; otherwise it stays null and the text
    /// mesh keeps its own font.
    /// </summary>
    public static tk2dFontData FontLang;
    /// <summary>
    /// Switches on the same language twice: the first switch only loads the font for the three CJK
    /// languages, and the second picks the table, with any language lacking a case falling back to
    /// English.
    /// </summary>
    public static void init(){
        SystemLanguage lang = Application.systemLanguage;
        lang = SystemLanguage.English;
        switch (lang){
        case SystemLanguage.Japanese:
        case SystemLanguage.Korean:
        case SystemLanguage.Chinese:            
            // Loads the prefab from Resources, clones it into the scene and keeps the clone's
            // tk2dFontData component.
            GameObject go = (GameObject) Instantiate(Resources.Load("font/FontCJKdata"));
            FontLang = go.GetComponent<tk2dFontData>();
            break;
        }

        switch (lang){
            case SystemLanguage.Chinese:             GameText = CHS_Text; break;
            case SystemLanguage.Japanese:            GameText = JP_Text;  break;
            case SystemLanguage.Korean:              GameText = KO_Text;  break;
            case SystemLanguage.French:              GameText = FR_Text;  break;
            case SystemLanguage.Italian:             GameText = IT_Text;   break;
            case SystemLanguage.German:              GameText = DE_Text;   break;
            case SystemLanguage.Spanish:             GameText = SP_Text;   break;
            default: /* Default English text */      GameText = EN_Text;   break;
        }
    }
    
    /// <summary>
    /// Applies the CJK font first when one is loaded, then the looked-up string; Commit applies
    /// both changes to the mesh.
    /// </summary>
    public static void setText(tk2dTextMesh tm, TXT txt){
        if (FontLang != null) {
            tm.font = Lang.FontLang;
        }
        tm.text = Lang.text(txt);
        tm.Commit();
    } 
    /// <summary>
    /// Casts the enum to an index: TXT.GOAL is 2, which gives "Goal" in the English table. The
    /// string is returned raw, so the {L} in LEVEL is not filled in here.
    /// </summary>
    public static string text(TXT t){
        return Lang.GameText[(int)t];
    }
    
    /// <summary>
    /// Puts tutorial step n of the given level on the mesh, or leaves it empty when the current
    /// table has no such entry.
    /// </summary>
    public static void Tutorial(tk2dTextMesh tm, int level, int n){
        if (FontLang != null) {
            tm.font = Lang.FontLang;
            // The 1.2 scale is only set with the CJK font, and the mesh keeps it after this call.
            tm.scale = new Vector3(1.2f, 1.2f, 1.2f);
        }
        // Clearing first means a failed search shows nothing rather than the previous text.
        tm.text = string.Empty;
        // Starts at END_TXT so that the fixed UI strings are never tested as keys.
        for (int i = (int)(TXT.END_TXT); i < GameText.Length; i++) {
            string str = GameText[i];
            // The key is built from the numbers, so level 2 and n 1 give the prefix "2-1". That
            // does not match "22-1", because StartsWith compares from the first character, but
            // keys such as "1-1" and "1-10" would both match and the first one in the array would
            // win.
            if (str.StartsWith(level + "-" + n)){
                // Cuts at the first space and keeps it: "2-2 Try collecting..." becomes " Try
                // collecting...". An entry with no space would give IndexOf -1 and make Substring
                // throw ArgumentOutOfRangeException.
                tm.text = str.Substring(str.IndexOf(" "));
                break;
            }
        }
        tm.Commit();        
    }
}
