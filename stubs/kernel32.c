/*
 * Linux stand-in for the four kernel32 functions that the library calls: VirtualAlloc,
 * VirtualFree, SetThreadAffinityMask and GetCurrentThread, exported under their own names.
 * The build compiles it into libkernel32.so beside the assemblies; on Windows the real kernel32
 * answers. PAGE_NOCACHE can't be had from Linux user space: VirtualAlloc ignores it, so an
 * uncached buffer is an ordinary cached one here.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <sched.h>
#include <stdint.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <unistd.h>

#define CURRENT_THREAD ((void *)(intptr_t)-2)

/* The regions that VirtualAlloc handed out and VirtualFree has not released yet. */
struct region {
    void *address;
    size_t size;
    struct region *next;
};
static struct region *regions;
static pthread_mutex_t regions_lock = PTHREAD_MUTEX_INITIALIZER;

/* Commits size bytes, readable, writable and executable, zero-filled; NULL on failure. */
void *VirtualAlloc(void *address, size_t size, uint32_t type, uint32_t protect)
{
    (void)type;
    (void)protect;
    if (size == 0)
        return NULL;
    struct region *r = malloc(sizeof *r);
    if (r == NULL)
        return NULL;
    void *p = mmap(address, size, PROT_READ | PROT_WRITE | PROT_EXEC, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
    if (p == MAP_FAILED) {
        free(r);
        return NULL;
    }
    r->address = p;
    r->size = size;
    pthread_mutex_lock(&regions_lock);
    r->next = regions;
    regions = r;
    pthread_mutex_unlock(&regions_lock);
    return p;
}

/* Releases the whole region that VirtualAlloc returned at address; 0 for any other address. */
int VirtualFree(void *address, size_t size, uint32_t type)
{
    (void)size;
    (void)type;
    pthread_mutex_lock(&regions_lock);
    struct region **link = &regions;
    while (*link != NULL && (*link)->address != address)
        link = &(*link)->next;
    struct region *r = *link;
    if (r != NULL)
        *link = r->next;
    pthread_mutex_unlock(&regions_lock);
    if (r == NULL)
        return 0;
    munmap(r->address, r->size);
    free(r);
    return 1;
}

static uint64_t mask_of(const cpu_set_t *set)
{
    uint64_t mask = 0;
    for (int cpu = 0; cpu < 64; cpu++)
        if (CPU_ISSET(cpu, set))
            mask |= 1ULL << cpu;
    return mask;
}

/* The process's affinity mask, as Windows keeps one: the cores the process may run on when the
 * library loads. */
static uint64_t process_mask;

__attribute__((constructor)) static void read_process_mask(void)
{
    cpu_set_t set;
    if (sched_getaffinity(getpid(), sizeof set, &set) == 0)
        process_mask = mask_of(&set);
}

/* Limits the calling thread to the cores of mask; returns the previous mask, or 0 on failure.
 * As on Windows, a mask that names a core outside the process's mask fails. */
uint64_t SetThreadAffinityMask(void *thread, uint64_t mask)
{
    cpu_set_t previous, wanted;
    if (thread != CURRENT_THREAD || (mask & ~process_mask) != 0 || sched_getaffinity(0, sizeof previous, &previous) != 0)
        return 0;
    CPU_ZERO(&wanted);
    for (int cpu = 0; cpu < 64; cpu++)
        if (mask & (1ULL << cpu))
            CPU_SET(cpu, &wanted);
    if (sched_setaffinity(0, sizeof wanted, &wanted) != 0)
        return 0;
    return mask_of(&previous);
}

void *GetCurrentThread(void)
{
    return CURRENT_THREAD;
}
