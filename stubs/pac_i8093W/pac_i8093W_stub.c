/*
 * Stand-in for the encoder counter card's native driver (pac_i8093W_UWP_x64.dll), so that the
 * wrapper pac8093WNet.pac8093W can run on Linux. It drives no device: each card's registers are
 * kept in memory and no encoder is attached, so counts, line states and latches change only
 * through these calls. Slots that hold a card are given by the environment variable
 * I8093W_STUB_SLOTS, a comma list of slot numbers (default "0").
 * Every per-slot and per-channel call returns 0, or a non-zero status for a slot that was not
 * initialised or a channel outside 0 to 2, and then leaves its outputs unchanged.
 */
#include <stdlib.h>
#include <string.h>

#define SLOTS 8
#define CHANNELS 3
#define LIB_VERSION 0x0100
#define FIRMWARE_VERSION 0x0101
#define ERR_SLOT 1
#define ERR_CHANNEL 2

typedef struct
{
    int mode, xor_reg, preset, encoder, index;
    int latch_enable, latched, index_latched_position;
    int filter;
    unsigned char ex_trig_mode;
    int ex_latched_position;
    unsigned int first_trig_position;
    int trig_dir;
    unsigned int trig_distance;
    int next_position;
    unsigned char pre_trigger_steps, trigger_out;
} channel_t;

typedef struct
{
    int initialised;
    unsigned char ex_signal;
    channel_t ch[CHANNELS];
} card_t;

static card_t cards[SLOTS];

static int slot_holds_card(int slot)
{
    const char *list = getenv("I8093W_STUB_SLOTS");
    char *end;

    if (list == NULL)
        list = "0";
    while (*list != '\0')
    {
        long n = strtol(list, &end, 10);
        if (end != list && n == slot)
            return 1;
        list = (*end == '\0') ? end : end + 1;
    }
    return 0;
}

static card_t *card_at(int slot)
{
    if (slot < 0 || slot >= SLOTS || !cards[slot].initialised)
        return NULL;
    return &cards[slot];
}

static int channel_at(int slot, int ch, channel_t **c)
{
    card_t *card = card_at(slot);
    if (card == NULL)
        return ERR_SLOT;
    if (ch < 0 || ch >= CHANNELS)
        return ERR_CHANNEL;
    *c = &card->ch[ch];
    return 0;
}

/* Declares c, looks up the channel, and returns the status from the calling function on failure. */
#define CHANNEL(slot, ch) channel_t *c; int rc = channel_at(slot, ch, &c); if (rc != 0) return rc

short pac_i8093W_GetLibVersion(void) { return LIB_VERSION; }

void pac_i8093W_GetLibDate(unsigned char *libDate) { memcpy(libDate, __DATE__, sizeof __DATE__); }

short pac_i8093W_Init(int slot)
{
    if (slot < 0 || slot >= SLOTS || !slot_holds_card(slot))
        return ERR_SLOT;
    cards[slot].initialised = 1;
    return 0;
}

short pac_i8093W_GetFirmwareVersion(int slot) { return card_at(slot) ? FIRMWARE_VERSION : -1; }

short pac_i8093W_SetMode(int slot, int ch, int mode) { CHANNEL(slot, ch); c->mode = mode; return 0; }
short pac_i8093W_GetMode(int slot, int ch, int *mode) { CHANNEL(slot, ch); *mode = c->mode; return 0; }

short pac_i8093W_GetLineStatus(int slot, int ch, int *a, int *b, int *z)
{
    CHANNEL(slot, ch);
    *a = *b = *z = 0;
    return 0;
}

short pac_i8093W_GetIndex(int slot, int ch, int *index) { CHANNEL(slot, ch); *index = c->index; return 0; }

short pac_i8093W_SetXOR(int slot, int ch, int xor_reg) { CHANNEL(slot, ch); c->xor_reg = xor_reg; return 0; }
short pac_i8093W_GetXOR(int slot, int ch, int *xor_reg) { CHANNEL(slot, ch); *xor_reg = c->xor_reg; return 0; }

short pac_i8093W_Read32BitEncoder(int slot, int ch, int *value) { CHANNEL(slot, ch); *value = c->encoder; return 0; }
short pac_i8093W_ResetEncoder(int slot, int ch) { CHANNEL(slot, ch); c->encoder = c->preset; return 0; }

short pac_i8093W_SetPresetValue(int slot, int ch, int preset) { CHANNEL(slot, ch); c->preset = preset; return 0; }
short pac_i8093W_GetPresetValue(int slot, int ch, int *preset) { CHANNEL(slot, ch); *preset = c->preset; return 0; }

short pac_i8093W_ReadFreq(int slot, int ch, float *freq) { CHANNEL(slot, ch); *freq = 0.0f; return 0; }

short pac_i8093W_GetIndexLatchStatus(int slot, int ch, int *latched, int *status)
{
    CHANNEL(slot, ch);
    *latched = c->latched;
    *status = c->latch_enable;
    return 0;
}

short pac_i8093W_SetIndexLatchStatus(int slot, int ch, int status) { CHANNEL(slot, ch); c->latch_enable = status; return 0; }

short pac_i8093W_ClearLatchedIndex(int slot, int ch)
{
    CHANNEL(slot, ch);
    c->latched = 0;
    c->index_latched_position = 0;
    return 0;
}

int pac_i8093W_SetLowPassFilter(int slot, int ch, int filter) { CHANNEL(slot, ch); c->filter = filter; return 0; }
int pac_i8093W_GetLowPassFilter(int slot, int ch, int *filter) { CHANNEL(slot, ch); *filter = c->filter; return 0; }

int pac_i8093W_ReadIndexLatchedPosition(int slot, int ch, int *data32) { CHANNEL(slot, ch); *data32 = c->index_latched_position; return 0; }

int pac_i8093W_SetExTrigMode(int slot, int ch, unsigned char mode) { CHANNEL(slot, ch); c->ex_trig_mode = mode; return 0; }
int pac_i8093W_GetExTrigMode(int slot, int ch, unsigned char *mode) { CHANNEL(slot, ch); *mode = c->ex_trig_mode; return 0; }

int pac_i8093W_SetExSignal(int slot, unsigned char edge)
{
    card_t *card = card_at(slot);
    if (card == NULL)
        return ERR_SLOT;
    card->ex_signal = edge;
    return 0;
}

int pac_i8093W_GetExSignal(int slot, unsigned char *edge)
{
    card_t *card = card_at(slot);
    if (card == NULL)
        return ERR_SLOT;
    *edge = card->ex_signal;
    return 0;
}

int pac_i8093W_ReadExTrigLatchedPosition(int slot, int ch, int *data32) { CHANNEL(slot, ch); *data32 = c->ex_latched_position; return 0; }

int pac_i8093W_SetFirstTrigPosition(int slot, int ch, unsigned int position)
{
    CHANNEL(slot, ch);
    c->first_trig_position = position;
    c->next_position = (int)position;
    return 0;
}

int pac_i8093W_GetFirstTrigPosition(int slot, int ch, unsigned int *position) { CHANNEL(slot, ch); *position = c->first_trig_position; return 0; }

int pac_i8093W_SetTrigDistance(int slot, int ch, int dir, unsigned int distance)
{
    CHANNEL(slot, ch);
    c->trig_dir = dir;
    c->trig_distance = distance;
    return 0;
}

int pac_i8093W_GetTrigDistance(int slot, int ch, int *dir, unsigned int *distance)
{
    CHANNEL(slot, ch);
    *dir = c->trig_dir;
    *distance = c->trig_distance;
    return 0;
}

int pac_i8093W_ReadNextPosition(int slot, int ch, int *data32) { CHANNEL(slot, ch); *data32 = c->next_position; return 0; }
int pac_i8093W_ClearNextPosition(int slot, int ch) { CHANNEL(slot, ch); c->next_position = 0; return 0; }

int pac_i8093W_SetPreTriggerSteps(int slot, int ch, unsigned char steps) { CHANNEL(slot, ch); c->pre_trigger_steps = steps; return 0; }
int pac_i8093W_GetPreTriggerSteps(int slot, int ch, unsigned char *steps) { CHANNEL(slot, ch); *steps = c->pre_trigger_steps; return 0; }

int pac_i8093W_ConfigTriggerOut(int slot, int ch, unsigned char en_status) { CHANNEL(slot, ch); c->trigger_out = en_status; return 0; }
int pac_i8093W_GetTriggerOutConfig(int slot, int ch, unsigned char *en_status) { CHANNEL(slot, ch); *en_status = c->trigger_out; return 0; }
