/* Stand-in for the Windows DLL kernel32: the functions the parts call, for Mono on Linux.
   The build compiles it with gcc into the output folders as libKernel32.so and libkernel32.so
   (the names the DllImports use; "Kernel32.dll" reaches it through PPTEditor.dll.config).
   Named file mappings are POSIX shared memory objects, so they are shared between processes: the
   first page holds the count of open handles, and the object is removed when the last handle
   closes, as Windows does. Libraries are the machine's shared libraries (dlopen); module handles
   are dlopen's handles and GetProcAddress returns the function's address. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_ALREADY_EXISTS 183
#define PAGE 4096
#define MAX_HANDLES 256

static int last_error;

int GetLastError(void)
{
    return last_error;
}

struct mapping {
    int fd;
    char name[256];
};
static struct mapping mappings[MAX_HANDLES];

struct view {
    void *addr;
    size_t size;
};
static struct view views[MAX_HANDLES];

static void shm_name(const char *name, char *out)
{
    snprintf(out, 256, "/win32_stub_%s", name);
    for (char *p = out + 1; *p; p++)
        if (*p == '/')
            *p = '_';
}

static void *new_handle(int fd, const char *name)
{
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (mappings[i].fd == 0) {
            mappings[i].fd = fd + 1;
            strncpy(mappings[i].name, name, 255);
            int *count = mmap(NULL, PAGE, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
            if (count != MAP_FAILED) {
                __atomic_add_fetch(count, 1, __ATOMIC_SEQ_CST);
                munmap(count, PAGE);
            }
            return (void *)(intptr_t)(i + 1);
        }
    }
    close(fd);
    return NULL;
}

static struct mapping *mapping_of(void *handle)
{
    intptr_t i = (intptr_t)handle - 1;
    if (i < 0 || i >= MAX_HANDLES || mappings[i].fd == 0)
        return NULL;
    return &mappings[i];
}

/* Only mappings backed by the paging file (hFile -1) with a name are supported. */
static void *create_file_mapping(int file, void *attributes, unsigned int protect, unsigned int size_high, unsigned int size_low, const char *name)
{
    char n[256];
    if (file != -1 || !name || !*name) {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    shm_name(name, n);
    int fd = shm_open(n, O_RDWR | O_CREAT | O_EXCL, 0666);
    if (fd >= 0) {
        if (ftruncate(fd, PAGE + (((off_t)size_high << 32) | size_low)) != 0) {
            close(fd);
            shm_unlink(n);
            last_error = ERROR_INVALID_HANDLE;
            return NULL;
        }
        last_error = 0;
    } else if (errno == EEXIST && (fd = shm_open(n, O_RDWR, 0666)) >= 0) {
        last_error = ERROR_ALREADY_EXISTS;
    } else {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    return new_handle(fd, n);
}

/* A DllImport with SetLastError keeps errno under Mono, so the error is left there too. */
void *CreateFileMapping(int file, void *attributes, unsigned int protect, unsigned int size_high, unsigned int size_low, const char *name)
{
    void *handle = create_file_mapping(file, attributes, protect, size_high, size_low, name);
    errno = last_error;
    return handle;
}

void *OpenFileMapping(int access, int inherit, const char *name)
{
    char n[256];
    if (!name)
        return NULL;
    shm_name(name, n);
    int fd = shm_open(n, O_RDWR, 0666);
    if (fd < 0) {
        last_error = ERROR_FILE_NOT_FOUND;
        return NULL;
    }
    return new_handle(fd, n);
}

void *MapViewOfFile(void *handle, unsigned int access, unsigned int offset_high, unsigned int offset_low, unsigned int size)
{
    struct mapping *m = mapping_of(handle);
    struct stat st;
    off_t offset = ((off_t)offset_high << 32) | offset_low;
    if (!m || fstat(m->fd - 1, &st) != 0) {
        last_error = ERROR_INVALID_HANDLE;
        return NULL;
    }
    size_t length = size ? size : (size_t)(st.st_size - PAGE - offset);
    int prot = (access & 2) ? PROT_READ | PROT_WRITE : PROT_READ; /* FILE_MAP_WRITE */
    void *addr = mmap(NULL, length, prot, MAP_SHARED, m->fd - 1, PAGE + offset);
    if (addr == MAP_FAILED)
        return NULL;
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (!views[i].addr) {
            views[i].addr = addr;
            views[i].size = length;
            break;
        }
    }
    return addr;
}

int UnmapViewOfFile(void *addr)
{
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (addr && views[i].addr == addr) {
            munmap(addr, views[i].size);
            views[i].addr = NULL;
            return 1;
        }
    }
    return 0;
}

int CloseHandle(void *handle)
{
    struct mapping *m = mapping_of(handle);
    if (!m)
        return 0;
    int *count = mmap(NULL, PAGE, PROT_READ | PROT_WRITE, MAP_SHARED, m->fd - 1, 0);
    if (count != MAP_FAILED) {
        if (__atomic_sub_fetch(count, 1, __ATOMIC_SEQ_CST) <= 0)
            shm_unlink(m->name);
        munmap(count, PAGE);
    }
    close(m->fd - 1);
    m->fd = 0;
    return 1;
}

void *LoadLibrary(const char *name)
{
    void *module = dlopen(name, RTLD_NOW);
    if (!module)
        last_error = ERROR_FILE_NOT_FOUND;
    return module;
}

int FreeLibrary(void *handle)
{
    return handle && dlclose(handle) == 0;
}

void *GetProcAddress(void *handle, const char *name)
{
    return handle ? dlsym(handle, name) : NULL;
}

/* Windows closes a process's handles when it ends; so does this. */
__attribute__((destructor)) static void close_all(void)
{
    for (int i = 0; i < MAX_HANDLES; i++)
        if (mappings[i].fd)
            CloseHandle((void *)(intptr_t)(i + 1));
}
