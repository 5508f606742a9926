/// <summary>
/// Groups the game's numeric codes as nested enums, plus one effect-name constant. Nothing here
/// runs, so it only fixes values that other code compares, casts or stores. Every enum has None or
/// NONE equal to 0, so an unassigned field of any of these types reads as that member. Several
/// enums reuse member names with different numbers.
/// </summary>
public class Define_GamePlay
{
    /// <summary>
    /// As a const, this text is copied into each caller when that caller is compiled.
    /// </summary>
    public const string DefComboEffectName = "Eff_Combo";

    public enum BubbleType : int
    {
        None = 0,

        /// <summary>
        /// These four share names and numbers with HoneyChipColorType, so Red_Bubble (3) cast to
        /// that type gives Red.
        /// </summary>
        Green_Bubble = 1,
        Purple_Bubble = 2,
        Red_Bubble = 3,
        Yellow_Bubble = 4,

        O41 = 41, // 초록 날개
        O42 = 42, // 핑크 날개
        O43 = 43, // 빨간 날개
        O44 = 44, // 노란 날개
        O45 = 45, // 핑크 야광
        O46 = 46, // 파란 야광
        /// <summary>
        /// From here the numbers stop following the names: O47 to O49 are 53 to 55, while
        /// ObstacleType's O47 to O49 are 47 to 49.
        /// </summary>
        O47 = 53, // 초록 야광
        O48 = 54, // 빨간 야광
        O49 = 55, // 노란 야광

        Spider = 50,
        Spider_Arround = 51,
        Larva = 52,

        /// <summary>
        /// Each value is the matching CollectType number plus 100, e.g. Q3 is 103 here and 3 there.
        /// </summary>
        Q1 = 101, //네모색 수확
        Q2 = 102, //원색 수확
        Q3 = 103, //세모색 수확
        Q4 = 104, //육각형색 수확

        D1 = 105, // 개미

        T1 = 111, // 벌집
        T2 = 112, // 벌집2
        T3 = 113, // 벌집3

        P1 = 201, // 꽃 
        P2 = 202, // 나무
        P3 = 203, // 가시
        P4 = 204, // 벌레

        // 몬스터
        M1 = 301, //1년컵 - Result_FB.Stand.8
        M2 = 302, //1년 2년 5년 10년컵
        M3 = 303, //바보 Angry_1.Play.2
        M4 = 304, //바보 Idle_2.Stand.1
        M5 = 305, //바보 Annoyed.Stand.11
        M6 = 306, // Hit
        M7 = 307,
        M8 = 308, //1개월
        M9 = 309, //몬스터 3개월
        M10 = 310, //Mo_Story1.Story.1 통짜
        M11 = 311, //Mo_Story2.Story.1 통짜
        M12 = 312, //Mo_Story3.Story.1 통짜

        //꿀로직 추가
        FireBall = 401, //파이어볼
        RainBowBall = 402, //레인보우볼
        FeatherBall = 403, //날개볼
    }

    public enum ClusterType : int
    {
        None = 0,

        // 일반 단색 블록
        R1 = 1,

        // 일반 컴보
        C = 2,

        // 플러그 컴보
        P = 3,
    }

    public enum CollectType : int
    {
        None = 0,

        Q1 = 1,
        Q2 = 2,
        Q3 = 3,
        Q4 = 4,
        D1 = 5,
    }


    public enum CurrentObstacle : int
    {
        None = 0,

        /// <summary>
        /// Values are implicit, counting up from None: Spider is 1 and Mite is 6, so inserting a
        /// member shifts every later number.
        /// </summary>
        Spider, // 거미
        Spider_Arround, //거미의 움직이는 장애물 주위를 도는 잔유물
        LadyBug, // 무당벌레
        Mosquito, // 모기
        FireFly, // 반딧불이
        Mite, // 꿀벌에 붙는 진드기
    }

    public enum EndlessType : int
    {
        None = 0,

        H1 = 1, // 꽃
        H2 = 2,
        H3 = 3,
        H4 = 4,
        H5 = 5,
    }

    public enum GameModeType : int
    {
        NONE = 0,

        /// <summary>
        /// 수확 모드
        /// </summary>
        COLLECT_MODE = 1,

        /// <summary>
        /// 고객의 집 모드
        /// </summary>
        PLUG_MODE = 2,

        /// <summary>
        /// Endless 모드
        /// </summary>
        ENDLESS_MODE = 3,
    }

    public enum HoneyChipColorType : int
    {
        None = 0,

        Green = 1,
        Purple = 2,
        Red = 3,
        Yellow = 4,
    }

    /// <summary>
    /// 게임 에서 사용될 재료들 입니다.
    /// </summary>
    public enum HoneyChipType : int
    {
        None = 0,

        /// <summary>
        /// There is no fixed offset from BubbleType here: T1 is 111 there but 1 here, and D1 is 105
        /// there but 4 here.
        /// </summary>
        T1 = 1, // 벌집
        T2 = 2,
        T3 = 3,
        D1 = 4, // 개미- 수확모드의 수확,타겟
    }

    /// <summary>
    /// Numbers skip 20 to 40. M1 is 50, which is the number BubbleType gives Spider, while
    /// BubbleType's own M1 is 301.
    /// </summary>
    public enum ObstacleType : int
    {
        None = 0,

		O1 = 1,
		O2 = 2,
		O3 = 3,
		O4 = 4,
		O5 = 5,
		O6 = 6,
		O7 = 7,
		O8 = 8,
		O9 = 9,
		O10 = 10,
		O11 = 11,
		O12 = 12,
		O13 = 13,
		O14 = 14,
		O15 = 15,
		O16 = 16,
		O17 = 17,
		O18 = 18,
		O19 = 19,

		O41 = 41, // 초록 날개
		O42 = 42,
		O43 = 43,
		O44 = 44,
		O45 = 45,
		O46 = 46,
		O47 = 47,
		O48 = 48,
		O49 = 49,

		// 몬스터
		M1 = 50,
    }

    public enum PlugType : int
    {
        None = 0,

        P1 = 1, //꽃
        P2 = 2,
        P3 = 3,
        P4 = 4,
        P5 = 5, // 벌레
    }
}
