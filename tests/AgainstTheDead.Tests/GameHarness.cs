using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AgainstTheDead.Tests
{
    // Steps the real game, as Program creates it, frame by frame; keys enter through SDL's own queue.
    public sealed class GameHarness : IDisposable
    {
        internal const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        readonly Action pollSdl;
        public clsAgainstTheDeadGame Game { get; }
        public string StorageRoot { get; }

        public GameHarness(string storageRoot = null)
        {
            StorageRoot = storageRoot ?? Directory.CreateTempSubdirectory("b4dc").FullName;
            Environment.SetEnvironmentVariable("B4DC_STORAGE_ROOT", StorageRoot);
            Game = GameThread.Run(() =>
            {
                var game = new clsAgainstTheDeadGame();
                game.RunOneFrame();
                return game;
            });
            var platform = typeof(Game).GetField("Platform", Hidden).GetValue(Game);
            pollSdl = platform.GetType().GetMethod("SdlRunLoop", Hidden).CreateDelegate<Action>(platform);
        }

        public T Get<T>(string name) => (T)typeof(clsAgainstTheDeadGame).GetField(name, Hidden).GetValue(Game);
        public void Set(string name, object value) => typeof(clsAgainstTheDeadGame).GetField(name, Hidden).SetValue(Game, value);
        public string Phase => Get<object>("lngGamePhase").ToString();
        public string SaveFile => Path.Combine(StorageRoot, "Battle For Demon City", "B4DCData.sav");

        // Enter on the title, as a player starts: the main menu opens and the settings are read.
        public void ToMainMenu()
        {
            Step(2);
            Press(Keys.Enter);
            Step(2);
        }
        // Puts Alicia at a point of the maze, the way the level start puts her on her born cell; it
        // stands for the walk there.
        public void Place(float dblX, float dblZ)
        {
            var p = Get<clsPlayer>("pyrPlayer1").pptPlayer;
            p.vecPosition.X = dblX;
            p.vecPosition.Z = dblZ;
            Get<clsLabyrinth>("lbrWorldMap").IdentifyCellPosition(p.vecPosition, out p.lngLabPositionX, out p.lngLabPositionY, out p.lngLabPositionZ);
        }

        // The centre of the first floor cell of a row of the generated map.
        public void PlaceOnRow(int lngRow)
        {
            var cells = Get<cls3DMap>("mapWorldMap").lstFloors[0].lstRows[lngRow].lstCells;
            int x = cells.FindIndex(c => c.wltFloor != cls3DMapCell.cstWallType.cstNone && c.wltFloor != cls3DMapCell.cstWallType.cstBalk);
            PlaceOnCell(x, lngRow);
        }

        // The centre of a map cell.
        public void PlaceOnCell(int lngX, int lngZ) =>
            Place(clsAgainstTheDeadGame.cstCellDisp * (lngX + 0.5f), clsAgainstTheDeadGame.cstCellDisp * (lngZ + 0.5f));

        public string MenuPhase => Get<object>("lngMenuPhase").ToString();
        internal clsMenu Menu => Get<object>("oMyCurrentWnd") as clsMenu;
        public string[] MenuItems => Menu.lstChoices.Select(c => c.oChoice.strMessage).ToArray();

        // Game.Exit asks the platform to stop; the run loop, which tests do not use, then ends.
        public bool ExitAsked
        {
            get
            {
                var platform = typeof(Game).GetField("Platform", Hidden).GetValue(Game);
                var exiting = platform.GetType().GetField("_isExiting", Hidden);
                return (bool)typeof(Game).GetField("_shouldExit", Hidden).GetValue(Game) || (exiting != null && (int)exiting.GetValue(platform) > 0);
            }
        }

        // Moves the open menu's cursor to the item with this text, as Up/Down would, then accepts it.
        public void Choose(string item)
        {
            int target = Array.IndexOf(MenuItems, item);
            Assert.True(target >= 0, "no menu item " + item);
            for (int guard = 0; Menu.lngSelectedChoice != target && guard < 20; guard++)
                Press(Menu.lngSelectedChoice < target ? Keys.Down : Keys.Up);
            Press(Keys.Enter);
        }

        public void Step(int frames = 1) => GameThread.Run(() => { for (int i = 0; i < frames; i++) { pollSdl(); Game.Tick(); } return 0; });

        public void Press(Keys key, int frames = 2)
        {
            GameThread.PushKey(Game, key, true);
            Step(frames);
            GameThread.PushKey(Game, key, false);
            Step(frames);
        }

        // Steps frames without drawing them, for long stretches of play.
        public void Run(int frames = 1) => GameThread.Run(() => { for (int i = 0; i < frames; i++) { pollSdl(); Game.SuppressDraw(); Game.Tick(); } return 0; });

        // Holds a key down over this many undrawn frames, then lets it go.
        public void Hold(Keys key, int frames)
        {
            GameThread.PushKey(Game, key, true);
            Run(frames);
            GameThread.PushKey(Game, key, false);
            Run(2);
        }

        public void Dispose() => GameThread.Run(() => { Game.Dispose(); GameThread.DeadContexts.Clear(); Guide.blnTestFullVersion = false; return 0; });
    }

    // MonoGame binds to the first thread that touches it: every game of the process runs on this one.
    public static class GameThread
    {
        static readonly BlockingCollection<Action> Work = new();
        static GameThread()
        {
            foreach (var lib in new[] { "libGL.so.1", "libEGL.so.1" }) NativeLibrary.TryLoad(lib, out _);
            new Thread(() => { foreach (var work in Work.GetConsumingEnumerable()) work(); }) { IsBackground = true, Name = "MonoGame" }.Start();
        }

        public static T Run<T>(Func<T> f)
        {
            T result = default; ExceptionDispatchInfo error = null; using var done = new ManualResetEventSlim();
            Work.Add(() => { try { result = f(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); } });
            done.Wait(); error?.Throw(); return result;
        }

        internal static readonly List<IntPtr> DeadContexts = (List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", GameHarness.Hidden).GetValue(null);
        static readonly Dictionary<int, Keys> SdlToXna = (Dictionary<int, Keys>)typeof(Keyboard).Assembly
            .GetType("Microsoft.Xna.Framework.Input.KeyboardUtil").GetField("_map", GameHarness.Hidden).GetValue(null);
        const string Sdl = "libSDL2-2.0.so.0";
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        struct KeyEvent { [FieldOffset(0)] public uint Type; [FieldOffset(8)] public uint WindowId; [FieldOffset(12)] public byte State; [FieldOffset(16)] public int Scancode; [FieldOffset(20)] public int Sym; }
        [DllImport(Sdl)] static extern int SDL_PushEvent(ref KeyEvent e);
        [DllImport(Sdl)] static extern uint SDL_GetWindowID(IntPtr window);
        [DllImport(Sdl)] static extern int SDL_GetScancodeFromKey(int sym);

        public static void PushKey(Game game, Keys key, bool down)
        {
            int sym = SdlToXna.First(p => p.Value == key).Key;
            var e = new KeyEvent { Type = down ? 0x300u : 0x301u, WindowId = SDL_GetWindowID(game.Window.Handle), State = (byte)(down ? 1 : 0), Scancode = SDL_GetScancodeFromKey(sym), Sym = sym };
            if (SDL_PushEvent(ref e) != 1) throw new InvalidOperationException("SDL_PushEvent refused the event");
        }
    }
}
