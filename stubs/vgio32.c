/* Stand-in for the vgio32 port I/O driver and the board's registers, for Linux: each port is a
   small text file named by its hex address (a file 50D holding 00C5) in the folder named by
   VGIO32_PORTS, by default /tmp/vgio32, made at the first write. A port never written reads 0. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

static const char *ports_folder(void)
{
    const char *dir = getenv("VGIO32_PORTS");
    return dir && *dir ? dir : "/tmp/vgio32";
}

int GetPortVal(uint16_t wPortAddr, uint16_t *pdwPortVal, uint8_t bSize)
{
    char path[4096];
    unsigned int value = 0;
    FILE *f;

    snprintf(path, sizeof path, "%s/%X", ports_folder(), wPortAddr);
    f = fopen(path, "r");
    if (f) {
        if (fscanf(f, "%x", &value) != 1)
            value = 0;
        fclose(f);
    }
    *pdwPortVal = (uint16_t)value;
    return 1;
}

int SetPortVal(uint16_t wPortAddr, uint32_t dwPortVal, uint8_t bSize)
{
    char path[4096];
    FILE *f;

    mkdir(ports_folder(), 0755);
    snprintf(path, sizeof path, "%s/%X", ports_folder(), wPortAddr);
    f = fopen(path, "w");
    if (!f)
        return 0;
    fprintf(f, "%04X\n", (unsigned int)(dwPortVal & 0xFFFF));
    fclose(f);
    return 1;
}
