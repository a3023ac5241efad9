/*
 * Shows an in-app help page: a fixed list of Korean topics fills a list control, and choosing one
 * puts its title in the heading and its text in the body, with one marker phrase drawn in red. The
 * constructor must apply the theme, then build the topics, then hook the selection event before it
 * sets the initial index, because that assignment raises the event that fills the page. The dark
 * flag saved by ApplyTheme is read again by SetBody to pick the red shade. The marker phrase must
 * match exactly between BuildTopics and SetBody.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace hwp_merge
{
    public partial class HelpView : UserControl
    {
        /// <summary>
        /// Built once in the constructor in list order, so an index from the list control maps
        /// straight into this array.
        /// </summary>
        private readonly Topic[] topics;
        /// <summary>
        /// Set by ApplyTheme and read each time SetBody builds a page, so it only affects pages
        /// drawn after it is set.
        /// </summary>
        private bool darkTheme;

        public HelpView(bool dark, string initialTitle)
        {
            InitializeComponent();
            // Runs before any topic is shown so darkTheme is already set when the first SetBody
            // picks its red.
            ApplyTheme(dark);
            topics = BuildTopics();
            foreach (Topic t in topics)
                Topics.Items.Add(t.Title);
            // Hooked before SelectedIndex is assigned, because moving from the unselected state to
            // idx raises this handler and draws the first page; hooking it afterwards would leave
            // the heading and body empty.
            Topics.SelectionChanged += Topics_SelectionChanged;
            // Falls back to the first topic when initialTitle is null, empty or matches no title;
            // matching is exact and case-sensitive, so a title that differs by one character also
            // opens topic 0.
            int idx = 0;
            if (!string.IsNullOrEmpty(initialTitle))
            {
                for (int i = 0; i < topics.Length; i++)
                {
                    if (topics[i].Title == initialTitle) { idx = i; break; }
                }
            }
            Topics.SelectedIndex = idx;
        }

        private void Topics_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = Topics.SelectedIndex;
            // A cleared selection reports -1, so the page keeps its previous heading and text
            // instead of indexing out of range.
            if (i < 0 || i >= topics.Length) return;
            Heading.Text = topics[i].Title;
            SetBody(topics[i].Body);
        }

        private void SetBody(string text)
        {
            // The body is rebuilt from scratch for every topic, so no runs from the previous topic
            // remain.
            Body.Inlines.Clear();
            // Must equal the constant in BuildTopics character for character, because the search
            // is ordinal and any change in spacing stops the red highlight.
            const string marker = "자동으로 실행된 아래한글을 종료해야";
            // The brighter red is used on the dark background and the deeper red on the light one.
            SolidColorBrush red = new SolidColorBrush((Color)ColorConverter.ConvertFromString(darkTheme ? "#FF6B6B" : "#D93025"));
            int pos = 0;
            // Splits the text at each marker occurrence: for "AB" + marker + "C" it adds a plain
            // "AB" run, a red marker run, then "C". A marker at the very start skips the empty
            // leading run, a marker at the very end leaves pos equal to the length so no empty
            // trailing run is added, and empty text adds nothing.
            while (pos < text.Length)
            {
                int idx = text.IndexOf(marker, pos, StringComparison.Ordinal);
                if (idx < 0)
                {
                    Body.Inlines.Add(new Run(text.Substring(pos)));
                    break;
                }
                if (idx > pos)
                    Body.Inlines.Add(new Run(text.Substring(pos, idx - pos)));
                Body.Inlines.Add(new Run(marker) { Foreground = red });
                pos = idx + marker.Length;
            }
        }

        /// <summary>
        /// Records the theme and rewrites the five shared color resources, giving SetBrush the dark
        /// or light value for each key.
        /// </summary>
        private void ApplyTheme(bool dark)
        {
            darkTheme = dark;
            SetBrush("AppBg", dark ? "#202020" : "#F3F6F8");
            SetBrush("CardBg", dark ? "#2D2D2D" : "#FFFFFF");
            SetBrush("CardBorder", dark ? "#444444" : "#E4EAF0");
            SetBrush("Text", dark ? "#F3F3F3" : "#1C2833");
            SetBrush("Muted", dark ? "#C8C8C8" : "#5C6B7A");
        }

        private void SetBrush(string key, string hex)
        {
            Color c = (Color)ColorConverter.ConvertFromString(hex);
            // A missing key yields null and leads to a new brush being added. An unfrozen brush is
            // recolored in place so every element already holding it repaints. A frozen brush
            // cannot be changed, so it is replaced, which only reaches elements that look the
            // resource up dynamically.
            SolidColorBrush brush = Resources[key] as SolidColorBrush;
            if (brush != null && !brush.IsFrozen)
                brush.Color = c;
            else
                Resources[key] = new SolidColorBrush(c);
        }

        private static Topic[] BuildTopics()
        {
            // Same text as SetBody's marker; it is spliced into the version-selection topic so
            // that exactly that sentence is highlighted.
            const string marker = "자동으로 실행된 아래한글을 종료해야";
            // Titles are also what the constructor matches initialTitle against, so renaming a
            // topic changes which page a caller's title opens.
            return new[]
            {
                new Topic("시작하기",
                    "HWP Merge#는 여러 한글 파일(.hwp, .hwpx)을 목록 순서대로 한 문서로 합칩니다. " +
                    "합친 문서를 인쇄하거나, 한 파일을 페이지 수만큼 나누어 저장할 수도 있습니다.\n\n" +
                    "프로그램을 켜면 아래한글에 연결합니다. 아래쪽 프린터 옆의 “아래한글 버전”에 연결된 버전이 표시되면 사용할 수 있습니다.\n\n" +
                    "기본 순서는 이렇습니다.\n" +
                    "1. 합칠 파일을 가운데 목록에 넣습니다.\n" +
                    "2. 필요하면 간지를 넣고 순서를 바꿉니다.\n" +
                    "3. 저장 위치를 정한 뒤 합치기, 나누기, 인쇄 중 하나를 실행합니다."),
                new Topic("파일 목록",
                    "가운데 목록이 비어 있으면 “여기에 합칠 한글 파일을 드래그 하세요...”가 보입니다. " +
                    ".hwp 또는 .hwpx 파일을 끌어다 놓으면 목록에 추가되고 안내 문구는 사라집니다.\n\n" +
                    "원고 폴더를 지정하면 그 폴더와 하위 폴더의 한글 파일 개수가 “한/글 파일 : N”으로 표시됩니다. " +
                    "폴더는 버튼으로 고르거나, 폴더를 칸에 끌어다 놓아도 됩니다. " +
                    "칸이 비어 있을 때는 안내 문구만 보이고, 실제 경로로 저장되지는 않습니다.\n\n" +
                    "“한/글 파일 목록 가져오기”를 누르면 원고 폴더의 한글 파일이 목록 끝에 추가됩니다. 이미 있던 목록을 지우지는 않습니다.\n\n" +
                    "간지 삽입 버튼 아래의 “파일명만 표시”를 켜면 목록에는 파일 이름만 보입니다. " +
                    "마우스를 올리면 전체 경로가 나오고, 합치기·나누기·인쇄는 항상 전체 경로로 처리합니다."),
                new Topic("간지 넣기",
                    "간지는 각 원고 앞에 끼워 넣는 표지 파일입니다. 간지파일 버튼으로 고르거나, 파일을 칸에 끌어다 놓습니다.\n\n" +
                    "간지 삽입 · 선택 파일 전: 목록에서 고른 파일 바로 앞에 간지를 넣습니다. 파일을 먼저 선택해야 합니다.\n\n" +
                    "간지 삽입 · 모든 파일 전: 목록에 있는 모든 파일 앞에 같은 간지를 넣습니다. 이 버튼도 목록에서 파일을 하나 선택한 상태여야 동작합니다.\n\n" +
                    "간지는 목록에 파일 경로로 들어가므로, 순서를 바꾼 뒤 합치기에 그대로 반영됩니다."),
                new Topic("목록 순서",
                    "합치기 순서는 목록의 위쪽부터입니다.\n\n" +
                    "위로, 아래로는 선택한 파일만 한 칸 이동합니다.\n\n" +
                    "순방향은 파일 이름 순입니다. 이름 안의 숫자는 1, 2, 10처럼 크기 순으로 맞춥니다.\n\n" +
                    "역방향은 지금 목록의 순서를 거꾸로 뒤집습니다.\n\n" +
                    "선택삭제는 고른 파일을 목록에서만 뺍니다. 모두삭제는 목록을 비웁니다. 원본 파일은 지우지 않습니다.\n\n" +
                    "단축키\n" +
                    "Ctrl+A  모두 선택\n" +
                    "Ctrl+X  선택 목록 잘라내기\n" +
                    "Ctrl+C  복사\n" +
                    "Ctrl+V  붙여넣기\n" +
                    "Delete  선택 삭제\n\n" +
                    "붙여넣기는 선택한 파일 다음에 들어가고, 선택이 없으면 목록 끝에 붙습니다."),
                new Topic("합치기",
                    "저장 폴더에서 합친 파일이 저장될 위치를 정합니다. " +
                    "버튼을 누르면 고른 폴더에 “한글합치기.hwp”가 지정됩니다. " +
                    "폴더를 칸에 끌어다 놓으면 그 폴더로 바뀝니다. 칸이 비어 있으면 안내 문구가 보입니다.\n\n" +
                    "같은 이름의 파일이 이미 있으면 이름 뒤에 (1), (2)를 붙여 덮어쓰지 않습니다.\n\n" +
                    "합치기를 누르면 목록 순서대로 한 문서로 합칩니다. 진행바 왼쪽에 3/25처럼 지금 파일과 전체 개수가 표시되고, 목록에서는 처리 중인 파일이 파란색으로 보이며 그 줄이 화면에 오도록 스크롤됩니다.\n\n" +
                    "파일 하나를 처리하는 동안에는 잠시 응답이 늦을 수 있습니다. 다음 파일로 넘어가기 전에는 창 제목을 끌어 옮길 수 있습니다. 작업이 끝나기 전에는 창을 닫을 수 없습니다. 끝나면 완료 소리가 납니다."),
                new Topic("끼워넣기 옵션",
                    "합칠 때 각 파일의 모양을 얼마나 유지할지 고릅니다.\n\n" +
                    "글자모양, 문단모양, 스타일, 쪽 모양을 각각 켜고 끌 수 있습니다. " +
                    "쪽 모양을 유지하면 합친 뒤 앞에 생기는 빈 쪽을 지웁니다. 쪽 모양을 끄면 그 빈 쪽 삭제를 하지 않습니다.\n\n" +
                    "조판 부호 지우기는 합친 문서에서 감추기, 머리말, 꼬리말, 바탕쪽, 새 쪽번호, 쪽번호, 쪽번호 위치를 지웁니다. " +
                    "설정 메뉴의 “메모 지우기”가 켜져 있으면 메모도 함께 지웁니다."),
                new Topic("페이지 나누기",
                    "나누기는 목록의 각 파일을 열어, “나눌 페이지 수”만큼 잘라 저장합니다. " +
                    "예를 들어 3이면 3쪽씩 새 파일로 저장합니다.\n\n" +
                    "저장 위치는 저장 폴더에 적힌 경로의 폴더 안 “페이지 나누기” 폴더입니다. " +
                    "파일 이름은 원본이름_0001.hwp 형식이고, 같은 이름이 있으면 (1), (2)를 붙입니다.\n\n" +
                    "나눌 결과가 30개를 넘으면 계속할지 물어봅니다. 진행 표시와 파란색 현재 파일, 창 이동은 합치기와 같습니다."),
                new Topic("인쇄",
                    "인쇄는 목록의 파일을 하나씩 열어 선택한 프린터로 출력합니다. " +
                    "합친 파일 하나가 아니라, 목록에 있는 파일을 각각 인쇄합니다.\n\n" +
                    "프린터 목록에 ezPDF가 있으면 시작할 때 ezPDF가 선택됩니다. " +
                    "ezPDF가 없으면 지난번에 저장해 둔 프린터가 선택됩니다.\n\n" +
                    "PDF로 저장할 프린터는, 프린터 속성에서 묻지 않고 자동으로 저장되게 미리 설정해야 합니다. " +
                    "인쇄 버튼에 마우스를 올리면 같은 안내가 나옵니다.\n\n" +
                    "인쇄 옵션에서 양식개체, 형광펜, 교정부호, 메모, 메모 내용의 출력 여부를 고릅니다. 메모를 켜야 메모 내용을 고를 수 있습니다."),
                new Topic("설정 메뉴",
                    "쪽 테두리 넣기: 합친 문서 전체에 적용할 테두리 종류와 두께, 기준을 정합니다. 체크된 상태로 합치면 테두리가 들어갑니다.\n\n" +
                    "각 파일 끝 문장 추가: 파일마다 끝에 넣을 문장과 글꼴, 크기, 진하게, 색을 정합니다. 적용하면 합칠 때 각 파일 끝에 그 문장이 들어갑니다.\n\n" +
                    "완료 후 파일 닫기: 합치기나 인쇄가 끝난 뒤 한글에서 연 문서를 닫습니다. 한글 프로그램 자체는 끄지 않습니다.\n\n" +
                    "작업 중 화면 안보이게: 합치거나 나누는 동안 한글 창을 숨깁니다.\n\n" +
                    "메모 지우기: 조판 부호 지우기와 함께 쓰면 메모도 지웁니다.\n\n" +
                    "시작시 안내 메시지 보기: 켜 두면 프로그램을 시작할 때 F12 안내가 나옵니다. 끄면 다음 실행부터 나오지 않습니다. 안내의 “다음부터 보지 않기”를 선택해도 이 항목이 꺼집니다.\n\n" +
                    "이 설정과 프린터, 창 위치는 프로그램을 정상적으로 끝낼 때 저장됩니다. 시작 안내를 볼지는 바로 저장됩니다."),
                new Topic("한글 버전 선택",
                    "여러 버전의 아래한글이 설치되어 있으면, 자동화에 연결할 버전을 직접 고를 수 있습니다. " +
                    "이 프로그램은 등록된 아래한글에 연결되며, 연결된 버전은 화면 아래 “아래한글 버전”에 표시됩니다.\n\n" +
                    "연결할 버전을 바꾸려면 이 프로그램을 종료한 뒤, 프로그램 폴더의 “아래한글 자동화 한글버전 선택\\HwpRegServerTool.exe”를 관리자 권한으로 실행합니다. " +
                    "권한 창에서 취소하면 도구가 시작되지 않습니다.\n\n" +
                    "등록 도구를 실행하면 실행 중인 아래한글이 모두 종료될 수 있습니다. " +
                    "작업 중인 파일은 먼저 저장하고 닫아 주세요.\n\n" +
                    "1. HwpRegServerTool이 열리면 사용할 아래한글 버전을 선택합니다.\n" +
                    "2. 오른쪽 아래의 녹색 “등록 실행(-Regserver)” 버튼을 클릭합니다.\n" +
                    "3. 연결된 아래한글이 실행될 때까지 기다립니다.\n" +
                    "4. 자동으로 실행된 아래한글 프로그램을 종료합니다.\n" +
                    "5. “등록이 완료되었습니다.” 메시지가 표시되면 확인합니다.\n" +
                    "6. 아래한글 연결 설정 프로그램도 종료합니다.\n" +
                    "7. HWP Merge#를 다시 실행하고, 화면 아래의 아래한글 버전이 선택한 버전인지 확인합니다.\n\n" +
                    "녹색 등록 실행 버튼을 누른 뒤 " + marker + " “등록이 완료되었습니다.” 메시지가 표시됩니다. 완료 메시지를 확인한 뒤 연결 설정 프로그램까지 종료하고, 이 프로그램을 다시 실행하세요."),
                new Topic("테마와 창",
                    "메뉴 오른쪽 끝의 달 또는 해 아이콘으로 화이트 테마와 다크 테마를 바꿉니다. " +
                    "고른 테마는 다음 실행에도 유지되고, 저장한 값이 없으면 화이트 테마로 시작합니다.\n\n" +
                    "F12와 도움말의 “창 위치 및 크기 복원(F12)”은 창을 왼쪽 위로 되돌립니다. 실행 후 창이 보이지 않으면 F12를 눌러 되돌린 뒤 닫을 수 있습니다.\n\n" +
                    "도움말의 “한글 버전 선택 방법?”은 여러 아래한글 중 연결할 버전을 등록하는 방법을 보여 줍니다.\n\n" +
                    "업데이트 확인은 zentezo 홈페이지의 최신 버전과 비교합니다. 새 버전이 있으면 받은 뒤 프로그램을 다시 실행합니다. 파일 목록은 업데이트 뒤에 남지 않습니다.")
            };
        }

        /// <summary>
        /// Title and body pair with private setters, assigned only in the constructor.
        /// </summary>
        private sealed class Topic
        {
            public Topic(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; private set; }
            public string Body { get; private set; }
        }
    }
}
