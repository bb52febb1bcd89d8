/*
 * Stand-in for wininet.dll's InternetGetConnectedState, which Transporter.CanAccessServer calls:
 * TRUE with the LAN flag when any network interface is up (loopback counts), FALSE otherwise.
 */
#include <stddef.h>
#include <ifaddrs.h>
#include <net/if.h>

#define INTERNET_CONNECTION_LAN 0x02

int InternetGetConnectedState(unsigned int *flags, unsigned int reserved)
{
    struct ifaddrs *list, *ifa;
    int up = 0;

    (void)reserved;
    *flags = 0;
    if (getifaddrs(&list) != 0)
        return 0;
    for (ifa = list; ifa != NULL; ifa = ifa->ifa_next)
        if (ifa->ifa_flags & IFF_UP)
            up = 1;
    freeifaddrs(list);
    if (up)
        *flags = INTERNET_CONNECTION_LAN;
    return up;
}
