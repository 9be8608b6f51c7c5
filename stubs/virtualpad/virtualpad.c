/*
 * virtualpad.c -- a stand-in for the Xbox 360 controller.
 *
 * The game reads Xbox 360 controllers through XNA's GamePad API
 * (MonoGame DesktopGL, which sits on SDL2).  The machines this is tested on
 * have no controller, so this small LD_PRELOAD library plugs N virtual
 * SDL game controllers into the game's own SDL, and drives them from text
 * lines written to a named pipe.  The game's code is unchanged:
 * GamePad.GetCapabilities(i).IsConnected is true and GamePad.GetState(i)
 * shows the buttons, sticks and triggers the lines set.
 *
 * Build (no SDL headers needed; the few prototypes are declared below):
 *     gcc -shared -fPIC -o virtualpad.so virtualpad.c -ldl -pthread
 *
 * Use:
 *     LD_PRELOAD=/path/to/virtualpad.so VIRTUALPAD_PIPE=/tmp/pad \
 *     VIRTUALPAD_COUNT=2 ALSOFT_DRIVERS=null xvfb-run -a dotnet run
 *     printf '0 A 1\nwait 200\n0 A 0\n' > /tmp/pad
 *
 * Environment:
 *     VIRTUALPAD_PIPE     path of the named pipe (default /tmp/virtualpad);
 *                         created with mkfifo if missing.
 *     VIRTUALPAD_COUNT    number of pads to plug in, 0..4 (default 1; 0 turns
 *                         the library off).
 *     VIRTUALPAD_TIMEOUT  seconds to wait for the process to load and start
 *                         SDL's game controller subsystem before giving up
 *                         (default 60), so other processes that inherit
 *                         LD_PRELOAD (dotnet build, Xvfb, ...) are unaffected.
 *
 * Lines in the pipe (one command a line; blank lines and lines starting with
 * '#' are skipped; unknown lines give a warning on stderr):
 *     <pad> <Name> <value>   pad 0..3; Name as in XNA:
 *         buttons (value 1 = down, 0 = up):
 *             A B X Y Back Start BigButton LeftStick RightStick
 *             LeftShoulder RightShoulder DPadUp DPadDown DPadLeft DPadRight
 *         triggers (value 0..1):   LeftTrigger RightTrigger
 *         sticks   (value -1..1):  LeftThumbX LeftThumbY RightThumbX RightThumbY
 *                                  (Y is up-positive, as in XNA; GetState
 *                                  applies XNA's dead zone to what it reads)
 *     <pad> detach           unplug the pad (the game sees it disconnected)
 *     <pad> attach           plug it in again
 *         (both return once the game's event loop has noticed, at most 30 s)
 *     wait <ms>              sleep; the game only sees the state at each frame,
 *                            so hold a press for a while before releasing it.
 *
 * The pipe is opened for reading only after the pads are plugged in and the
 * game's event loop has opened them, so a writer blocks until then.  A program
 * that quits SDL and starts it again (one Game after another) detaches the
 * pads before it quits and attaches them again after it has started.
 * When a writer closes the pipe it is opened again, so several scripts can
 * write one after another.  MonoGame gives a new pad the lowest free
 * PlayerIndex, so <pad> equals PlayerIndex as long as pads are re-attached
 * in the order they left.
 *
 * How: MonoGame loads SDL with dlopen and looks its functions up on that
 * handle, so SDL cannot be wrapped.  Instead the constructor starts a thread
 * that polls until libSDL2-2.0.so.0 is loaded and SDL_INIT_GAMECONTROLLER is
 * initialised, then calls SDL_JoystickAttachVirtual (type game controller,
 * 6 axes, 15 buttons; SDL >= 2.24 maps it itself, in SDL_CONTROLLER_BUTTON_*
 * and SDL_CONTROLLER_AXIS_* order) and sets buttons/axes with
 * SDL_JoystickSetVirtualButton / SDL_JoystickSetVirtualAxis, which lock SDL's
 * joystick state internally.  GamePad.SetVibration on these pads does nothing.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

/* ---- the few bits of SDL2 needed, declared by hand ---- */
#define VP_SDL_INIT_GAMECONTROLLER 0x00002000u
#define VP_SDL_JOYSTICK_TYPE_GAMECONTROLLER 1
#define VP_NAXES 6
#define VP_NBUTTONS 15

typedef struct SDL_Joystick SDL_Joystick;
static uint32_t (*p_SDL_WasInit)(uint32_t);
static int (*p_SDL_JoystickAttachVirtual)(int, int, int, int);
static int (*p_SDL_JoystickDetachVirtual)(int);
static SDL_Joystick *(*p_SDL_JoystickOpen)(int);
static void (*p_SDL_JoystickClose)(SDL_Joystick *);
static int32_t (*p_SDL_JoystickInstanceID)(SDL_Joystick *);
static int (*p_SDL_NumJoysticks)(void);
static int32_t (*p_SDL_JoystickGetDeviceInstanceID)(int);
static int (*p_SDL_JoystickSetVirtualAxis)(SDL_Joystick *, int, int16_t);
static int (*p_SDL_JoystickSetVirtualButton)(SDL_Joystick *, int, uint8_t);
static const char *(*p_SDL_GetError)(void);
static void *(*p_SDL_GameControllerFromInstanceID)(int32_t);

#define MAXPADS 4
static SDL_Joystick *pads[MAXPADS];
static int npads = 1;

/* XNA name -> SDL_CONTROLLER_BUTTON_* / SDL_CONTROLLER_AXIS_* index */
enum { K_BUTTON, K_STICK, K_STICK_INV, K_TRIGGER };
static const struct { const char *name; int kind; int index; } controls[] = {
    {"A", K_BUTTON, 0},             {"B", K_BUTTON, 1},
    {"X", K_BUTTON, 2},             {"Y", K_BUTTON, 3},
    {"Back", K_BUTTON, 4},          {"BigButton", K_BUTTON, 5},
    {"Start", K_BUTTON, 6},         {"LeftStick", K_BUTTON, 7},
    {"RightStick", K_BUTTON, 8},    {"LeftShoulder", K_BUTTON, 9},
    {"RightShoulder", K_BUTTON, 10},{"DPadUp", K_BUTTON, 11},
    {"DPadDown", K_BUTTON, 12},     {"DPadLeft", K_BUTTON, 13},
    {"DPadRight", K_BUTTON, 14},
    {"LeftThumbX", K_STICK, 0},     {"LeftThumbY", K_STICK_INV, 1},
    {"RightThumbX", K_STICK, 2},    {"RightThumbY", K_STICK_INV, 3},
    {"LeftTrigger", K_TRIGGER, 4},  {"RightTrigger", K_TRIGGER, 5},
};

static void sleep_ms(long ms)
{
    struct timespec ts = { ms / 1000, (ms % 1000) * 1000000L };
    while (nanosleep(&ts, &ts) == -1 && errno == EINTR) {}
}

static int16_t to_axis(float v, float lo, float hi)
{
    /* map [lo, hi] linearly onto [-32768, 32767] */
    if (v < lo) v = lo;
    if (v > hi) v = hi;
    float t = (v - lo) / (hi - lo);
    long a = (long)(-32768.0f + t * 65535.0f + (t >= 0.5f ? 0.5f : -0.5f));
    if (a < -32768) a = -32768;
    if (a > 32767) a = 32767;
    return (int16_t)a;
}

/* Wait until the game has (or no longer has) a game controller open for this
 * joystick instance, i.e. MonoGame's event loop has handled the
 * CONTROLLERDEVICEADDED / REMOVED event.  Doing the next attach/detach before
 * that could let MonoGame open a stale device index. */
static void wait_game_sees(int pad, int32_t id, int want_open)
{
    for (long waited = 0; waited < 30000; waited += 10, sleep_ms(10))
        if ((p_SDL_GameControllerFromInstanceID(id) != NULL) == want_open) return;
    fprintf(stderr, "virtualpad: pad %d: game did not %s it within 30 s\n",
            pad, want_open ? "open" : "close");
}

static int attach_pad(int pad)
{
    if (pads[pad]) return 0;
    int dev = p_SDL_JoystickAttachVirtual(VP_SDL_JOYSTICK_TYPE_GAMECONTROLLER,
                                          VP_NAXES, VP_NBUTTONS, 0);
    if (dev < 0) {
        fprintf(stderr, "virtualpad: attach pad %d failed: %s\n", pad, p_SDL_GetError());
        return -1;
    }
    pads[pad] = p_SDL_JoystickOpen(dev);
    if (!pads[pad]) {
        fprintf(stderr, "virtualpad: open pad %d failed: %s\n", pad, p_SDL_GetError());
        p_SDL_JoystickDetachVirtual(dev);
        return -1;
    }
    /* centre the triggers (their rest value is the axis minimum) */
    p_SDL_JoystickSetVirtualAxis(pads[pad], 4, -32768);
    p_SDL_JoystickSetVirtualAxis(pads[pad], 5, -32768);
    wait_game_sees(pad, p_SDL_JoystickInstanceID(pads[pad]), 1);
    fprintf(stderr, "virtualpad: pad %d attached\n", pad);
    return 0;
}

static void detach_pad(int pad)
{
    SDL_Joystick *j = pads[pad];
    if (!j) return;
    int32_t id = p_SDL_JoystickInstanceID(j);
    pads[pad] = NULL;
    p_SDL_JoystickClose(j);
    /* device indices shift as pads come and go: find ours by instance id */
    int n = p_SDL_NumJoysticks();
    for (int i = 0; i < n; i++) {
        if (p_SDL_JoystickGetDeviceInstanceID(i) == id) {
            p_SDL_JoystickDetachVirtual(i);
            wait_game_sees(pad, id, 0);
            fprintf(stderr, "virtualpad: pad %d detached\n", pad);
            return;
        }
    }
    fprintf(stderr, "virtualpad: pad %d: device not found to detach\n", pad);
}

static void handle_line(char *line)
{
    char orig[128];
    snprintf(orig, sizeof orig, "%s", line);
    orig[strcspn(orig, "\r\n")] = '\0';
    char *save = NULL;
    char *a = strtok_r(line, " \t\r\n", &save);
    if (!a || a[0] == '#') return;
    char *b = strtok_r(NULL, " \t\r\n", &save);
    char *c = strtok_r(NULL, " \t\r\n", &save);
    char *end;

    if (strcasecmp(a, "wait") == 0 && b && !c) {
        long ms = strtol(b, &end, 10);
        if (*end == '\0' && ms >= 0) { sleep_ms(ms); return; }
        goto bad;
    }

    long pad = strtol(a, &end, 10);
    if (*end != '\0' || pad < 0 || pad >= MAXPADS || !b) goto bad;
    if (pad >= npads) {
        fprintf(stderr, "virtualpad: pad %ld out of range (VIRTUALPAD_COUNT=%d)\n", pad, npads);
        return;
    }
    if (!c) {
        if (strcasecmp(b, "attach") == 0) { attach_pad((int)pad); return; }
        if (strcasecmp(b, "detach") == 0) { detach_pad((int)pad); return; }
        goto bad;
    }
    float v = strtof(c, &end);
    if (*end != '\0' || c == end) goto bad;
    for (size_t i = 0; i < sizeof controls / sizeof controls[0]; i++) {
        if (strcasecmp(b, controls[i].name) != 0) continue;
        SDL_Joystick *j = pads[pad];
        if (!j) {
            fprintf(stderr, "virtualpad: pad %ld is detached, ignoring %s\n", pad, b);
            return;
        }
        int idx = controls[i].index;
        switch (controls[i].kind) {
        case K_BUTTON:    p_SDL_JoystickSetVirtualButton(j, idx, v != 0.0f); break;
        case K_STICK:     p_SDL_JoystickSetVirtualAxis(j, idx, to_axis(v, -1, 1)); break;
        case K_STICK_INV: p_SDL_JoystickSetVirtualAxis(j, idx, to_axis(-v, -1, 1)); break;
        case K_TRIGGER:   p_SDL_JoystickSetVirtualAxis(j, idx, to_axis(v, 0, 1)); break;
        }
        return;
    }
bad:
    fprintf(stderr, "virtualpad: ignoring unknown line: %s\n", orig);
}

#define SYM(name) \
    if (!(p_##name = (__typeof__(p_##name))dlsym(sdl, #name))) { \
        fprintf(stderr, "virtualpad: SDL has no %s; giving up\n", #name); \
        return NULL; \
    }

static void *pad_thread(void *arg)
{
    const char *pipe_path = arg;
    const char *e = getenv("VIRTUALPAD_TIMEOUT");
    long timeout_ms = (e && atol(e) > 0 ? atol(e) : 60) * 1000L;

    /* wait for the game to load SDL and start its game controller subsystem */
    void *sdl = NULL;
    long waited = 0;
    for (;; waited += 50, sleep_ms(50)) {
        if (waited > timeout_ms) return NULL;
        if (!sdl) sdl = dlopen("libSDL2-2.0.so.0", RTLD_NOLOAD | RTLD_NOW);
        if (!sdl) continue;
        if (!p_SDL_WasInit) SYM(SDL_WasInit);
        if (p_SDL_WasInit(VP_SDL_INIT_GAMECONTROLLER) & VP_SDL_INIT_GAMECONTROLLER) break;
    }
    SYM(SDL_JoystickAttachVirtual);
    SYM(SDL_JoystickDetachVirtual);
    SYM(SDL_JoystickOpen);
    SYM(SDL_JoystickClose);
    SYM(SDL_JoystickInstanceID);
    SYM(SDL_NumJoysticks);
    SYM(SDL_JoystickGetDeviceInstanceID);
    SYM(SDL_JoystickSetVirtualAxis);
    SYM(SDL_JoystickSetVirtualButton);
    SYM(SDL_GetError);
    SYM(SDL_GameControllerFromInstanceID);

    for (int i = 0; i < npads; i++) attach_pad(i);

    char *line = NULL;
    size_t cap = 0;
    for (;;) {
        FILE *f = fopen(pipe_path, "r"); /* blocks until a writer opens it */
        if (!f) {
            fprintf(stderr, "virtualpad: cannot open %s: %s\n", pipe_path, strerror(errno));
            return NULL;
        }
        while (getline(&line, &cap, f) != -1) handle_line(line);
        fclose(f); /* writer closed: wait for the next one */
    }
}

__attribute__((constructor))
static void virtualpad_init(void)
{
    const char *e = getenv("VIRTUALPAD_COUNT");
    if (e && *e) npads = atoi(e);
    if (npads <= 0) return;
    if (npads > MAXPADS) npads = MAXPADS;

    const char *p = getenv("VIRTUALPAD_PIPE");
    static char pipe_path[4096];
    snprintf(pipe_path, sizeof pipe_path, "%s", p && *p ? p : "/tmp/virtualpad");

    struct stat st;
    if (stat(pipe_path, &st) != 0) {
        if (mkfifo(pipe_path, 0600) != 0 && errno != EEXIST) {
            fprintf(stderr, "virtualpad: mkfifo %s: %s\n", pipe_path, strerror(errno));
            return;
        }
    } else if (!S_ISFIFO(st.st_mode)) {
        fprintf(stderr, "virtualpad: %s exists and is not a named pipe\n", pipe_path);
        return;
    }

    /* the thread blocks all signals so they keep going to the program's threads */
    sigset_t all, old;
    sigfillset(&all);
    pthread_sigmask(SIG_SETMASK, &all, &old);
    pthread_t t;
    if (pthread_create(&t, NULL, pad_thread, pipe_path) == 0) pthread_detach(t);
    pthread_sigmask(SIG_SETMASK, &old, NULL);
}
