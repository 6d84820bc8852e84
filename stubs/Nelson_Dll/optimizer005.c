/*
 * Stand-in for the optimiser entry points of Nelson_Dll.dll (closed, MATLAB runtime, Windows) as
 * 005_jalverix's NativeOptimizer calls them (the file and write entry points are in nelson.c, built
 * into the same library). Setup_Speaker picks the QFlex type (its woofer and tweeter counts, as in
 * 001's QFlexBeamSteeringFormat), Optimizer takes the venue segments in the aim plane (start and
 * end distance, start and end height, listening heights, active flag, each as one block of values),
 * Get_Frequencies gives a logarithmic grid of 20 Hz to 20 kHz whose size grows with the accuracy,
 * and SF_Response gives each driver's filter: the delay that lets all drivers of the column arrive
 * together at the middle of the active segments (all segments when none is active and the
 * don't-care flag is set), a first-order crossover at 1.5 kHz between woofers and tweeters, and
 * gains that sum to one.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>

/* Hidden: bound inside this library, not to another loaded copy of it (the runner loads one copy per
 * shadow-copy folder, and a copy loaded earlier would otherwise lend its own state to these calls). */
__attribute__((visibility("hidden"))) int nelson_fail(const char *message);    /* nelson.c */
__attribute__((visibility("hidden"))) int nelson_initialized(void);            /* nelson.c */

typedef struct {
    int frequencyCount;
    int tweeterCount;
    int wooferCount;
    double *frequencies;
    double **tweeterReal;
    double **tweeterImag;
    double **wooferReal;
    double **wooferImag;
} ResponseHeader;

static const int woofers[] = { 8, 8, 16, 16, 24, 32, 48 };
static const int tweeters[] = { 0, 8, 8, 16, 16, 16, 16 };
static int device;
static double centerHeight, aimAngle, accuracy, targetX, targetY;
static int segmentsGiven;

int Nelson_Setup_Speaker(double type)
{
    int code = (int)type;
    if (!nelson_initialized()) return nelson_fail("Nelson library not initialised.");
    if (code < 1 || code > 7) return nelson_fail("Unknown QFlex type.");
    device = code;
    segmentsGiven = 0;
    return 1;
}

int Nelson_Optimizer(double center, double angle, int count, int parameters, double *items,
                     double offsetX, double offsetY, double dontCare, double tolerance, double reserved)
{
    if (device == 0) return nelson_fail("No QFlex type set up.");
    if (count < 1 || parameters != 7 || items == NULL) return nelson_fail("No venue segments given.");
    double sumX = 0, sumY = 0;
    int used = 0;
    for (int pass = 0; pass < 2 && used == 0; pass++) {
        if (pass == 1 && dontCare == 0) break;
        for (int i = 0; i < count; i++) {
            if (pass == 0 && items[6 * count + i] == 0) continue;
            sumX += 0.5 * (items[i] + items[count + i]) - offsetX;
            sumY += 0.5 * (items[4 * count + i] + items[5 * count + i]) - offsetY;
            used++;
        }
    }
    if (used == 0) return nelson_fail("No active venue segment.");
    centerHeight = center;
    aimAngle = angle;
    accuracy = tolerance < 0.1 ? 0.1 : tolerance > 1 ? 1 : tolerance;
    targetX = sumX / used;
    targetY = sumY / used;
    segmentsGiven = 1;
    return 1;
}

int Nelson_Get_Frequencies(int capacity, int *count, double *frequencies)
{
    if (!segmentsGiven) return nelson_fail("The optimizer has not run.");
    int n = (int)(30 + 90 * accuracy);
    if (n > capacity) n = capacity;
    for (int i = 0; i < n; i++) frequencies[i] = 20.0 * pow(1000.0, (double)i / (n - 1));
    *count = n;
    return 1;
}

int Nelson_Get_Nchannels(int *wooferCount, int *tweeterCount)
{
    if (device == 0) return nelson_fail("No QFlex type set up.");
    *wooferCount = woofers[device - 1];
    *tweeterCount = tweeters[device - 1];
    return 1;
}

/* Drivers stand in one column around the center height: woofers 0.1 m apart, tweeters 0.05 m. */
static void fill(double **re, double **im, int drivers, double spacing, int tweeter, const ResponseHeader *h)
{
    const double c = 343.0, crossover = 1500.0;
    double distance[64], longest = 0;
    for (int d = 0; d < drivers; d++) {
        double z = centerHeight + (d - 0.5 * (drivers - 1)) * spacing;
        distance[d] = hypot(targetX, targetY - z);
        if (distance[d] > longest) longest = distance[d];
    }
    for (int d = 0; d < drivers; d++) {
        double delay = (longest - distance[d]) / c;
        for (int i = 0; i < h->frequencyCount; i++) {
            double f = h->frequencies[i], ratio = f / crossover;
            double gain = (tweeter ? ratio : 1.0) / sqrt(1.0 + ratio * ratio) / drivers;
            if (tweeters[device - 1] == 0) gain = 1.0 / drivers;
            re[d][i] = gain * cos(-2 * M_PI * f * delay);
            im[d][i] = gain * sin(-2 * M_PI * f * delay);
        }
    }
}

int Nelson_SF_Response(ResponseHeader *header)
{
    if (!segmentsGiven) return nelson_fail("The optimizer has not run.");
    if (header == NULL || header->frequencies == NULL || header->frequencyCount < 1) return nelson_fail("No frequencies given.");
    if (header->wooferCount != woofers[device - 1] || header->tweeterCount != tweeters[device - 1])
        return nelson_fail("Driver counts do not match the QFlex type.");
    fill(header->wooferReal, header->wooferImag, header->wooferCount, 0.1, 0, header);
    fill(header->tweeterReal, header->tweeterImag, header->tweeterCount, 0.05, 1, header);
    return 1;
}
