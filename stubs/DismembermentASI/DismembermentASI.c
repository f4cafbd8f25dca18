/* Stand-in for the native DismembermentASI library: it keeps, for each ped handle, the bone ranges
   whose drawing is hidden, and prints a line whenever a handle's ranges change. */
#include <stdio.h>

#define MAX_RANGES 64

static struct { int handle, start, end; } ranges[MAX_RANGES];
static int count;

void AddBoneDraw(int handle, int start, int end)
{
    if (count == MAX_RANGES) return;
    ranges[count].handle = handle;
    ranges[count].start = start;
    ranges[count].end = end;
    count++;
    printf("bone draw: ped %d hides bones %d to %d\n", handle, start, end);
    fflush(stdout);
}

void RemoveBoneDraw(int handle)
{
    int kept = 0, removed = 0;
    for (int i = 0; i < count; i++)
    {
        if (ranges[i].handle == handle) removed++;
        else ranges[kept++] = ranges[i];
    }
    count = kept;
    if (removed) { printf("bone draw: ped %d shows all bones\n", handle); fflush(stdout); }
}
