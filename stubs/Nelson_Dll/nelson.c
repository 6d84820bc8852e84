/*
 * Stand-in for Nelson_Dll.dll, the closed native library (MATLAB runtime, Windows) through which
 * 001_SignalFilters (NelsonNativeBridge) writes Drarovo QFlex beam steering files. It keeps what it
 * is handed by Nelson_Put_SF_Response_and_redesign_SFs and Nelson_Write_Files writes it as a text
 * file: the device type, the driver counts, the frequencies and each driver's response (real and
 * imaginary part per frequency), woofers first. No filter redesign takes place.
 * Built by 001_SignalFilters/SignalFilters.csproj into the build output as Nelson_Dll.dll.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    int frequencyCount;   /* NativeHeader.Version */
    int tweeterCount;     /* NativeHeader.Flags */
    int wooferCount;      /* NativeHeader.Count */
    double *frequencies;  /* NativeHeader.Handle */
    double **tweeterReal; /* NativeHeader.Buffer */
    double **tweeterImag; /* NativeHeader.Size */
    double **wooferReal;  /* NativeHeader.Offset */
    double **wooferImag;  /* NativeHeader.Limit */
} NativeHeader;

static int initialized;
static char lastError[256] = "";
static int deviceType, frequencyCount, tweeterCount, wooferCount;
static double *data; /* frequencies, then per driver real and imaginary rows */

static int fail(const char *message)
{
    strncpy(lastError, message, sizeof(lastError) - 1);
    return 0;
}

/* For the optimiser's entry points (optimizer005.c, 005_jalverix) in the same library. */
int nelson_fail(const char *message) { return fail(message); }
int nelson_initialized(void) { return initialized; }

int Nelson_MatLabInit(void) { initialized = 1; return 1; }

int Nelson_Initial_Check(void) { return initialized ? 1 : fail("Nelson library not initialised."); }

void Nelson_MatLabClose(void)
{
    initialized = 0;
    free(data);
    data = NULL;
}

int Nelson_Get_Error(char *buffer, int length)
{
    if (length <= 0) return 0;
    strncpy(buffer, lastError, length - 1);
    buffer[length - 1] = 0;
    return 1;
}

static void copyRows(double *target, double **rows, int count, int length)
{
    for (int r = 0; r < count; r++) memcpy(target + (size_t)r * length, rows[r], sizeof(double) * length);
}

int Nelson_Put_SF_Response_and_redesign_SFs(NativeHeader *header, int type)
{
    if (!initialized) return fail("Nelson library not initialised.");
    if (header == NULL || header->frequencyCount <= 0 || header->frequencies == NULL) return fail("No frequencies given.");
    if (type < 1 || type > 7) return fail("Unknown QFlex type.");
    int drivers = header->wooferCount + header->tweeterCount;
    int length = header->frequencyCount;
    free(data);
    data = malloc(sizeof(double) * (size_t)length * (1 + 2 * drivers));
    if (data == NULL) return fail("Out of memory.");
    memcpy(data, header->frequencies, sizeof(double) * length);
    double *rows = data + length;
    copyRows(rows, header->wooferReal, header->wooferCount, length);
    copyRows(rows + (size_t)length * header->wooferCount, header->wooferImag, header->wooferCount, length);
    rows += (size_t)2 * length * header->wooferCount;
    copyRows(rows, header->tweeterReal, header->tweeterCount, length);
    copyRows(rows + (size_t)length * header->tweeterCount, header->tweeterImag, header->tweeterCount, length);
    deviceType = type;
    frequencyCount = length;
    wooferCount = header->wooferCount;
    tweeterCount = header->tweeterCount;
    return 1;
}

int Nelson_Write_Files(const char *path, const char *name)
{
    if (data == NULL) return fail("No filter data to write.");
    char file[4096];
    snprintf(file, sizeof(file), "%s/%s", path, name);
    FILE *out = fopen(file, "w");
    if (out == NULL) return fail("Cannot open the output file.");
    fprintf(out, "QFlex %d woofers %d tweeters %d frequencies %d\n", deviceType, wooferCount, tweeterCount, frequencyCount);
    for (int i = 0; i < frequencyCount; i++) fprintf(out, "%s%.17g", i ? " " : "", data[i]);
    fprintf(out, "\n");
    const double *rows = data + frequencyCount;
    for (int group = 0; group < 2; group++) {
        int count = group == 0 ? wooferCount : tweeterCount;
        for (int d = 0; d < count; d++) {
            const double *re = rows + (size_t)d * frequencyCount;
            const double *im = rows + (size_t)(count + d) * frequencyCount;
            fprintf(out, "%s %d", group == 0 ? "woofer" : "tweeter", d + 1);
            for (int i = 0; i < frequencyCount; i++) fprintf(out, " %.17g %.17g", re[i], im[i]);
            fprintf(out, "\n");
        }
        rows += (size_t)2 * count * frequencyCount;
    }
    fclose(out);
    return 1;
}
