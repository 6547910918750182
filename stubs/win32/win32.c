/*
 * Stand-in for the parts of Windows that the server imports: the COM runtime's class objects and
 * message filter (Ole32.dll), the thread message queue (User32.dll) and GetCurrentThreadId
 * (Kernel32.dll). Built with gcc by win32.targets and laid beside the assemblies under the names
 * Mono probes for those imports (libOle32.so, libUser32.so, libKernel32.so).
 * CoCreateInstance answers a client in the same process through the registered class factory.
 * Nothing else of Windows is here: no marshalling across processes, no windows.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <unistd.h>

typedef int32_t HRESULT;
typedef uint32_t DWORD;
typedef int BOOL;

#define S_OK                 ((HRESULT)0)
#define E_INVALIDARG         ((HRESULT)0x80070057)
#define E_OUTOFMEMORY        ((HRESULT)0x8007000E)
#define REGDB_E_CLASSNOTREG  ((HRESULT)0x80040154)
#define REGCLS_SUSPENDED     4u
#define WM_QUIT              0x0012u

typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;

static const GUID IID_IClassFactory =
    { 0x00000001, 0x0000, 0x0000, { 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 } };

typedef struct IUnknown IUnknown;
typedef struct {
    HRESULT (*QueryInterface)(IUnknown *self, const GUID *riid, void **ppv);
    uint32_t (*AddRef)(IUnknown *self);
    uint32_t (*Release)(IUnknown *self);
} IUnknownVtbl;
struct IUnknown { const IUnknownVtbl *lpVtbl; };

typedef struct IClassFactory IClassFactory;
typedef struct {
    HRESULT (*QueryInterface)(IClassFactory *self, const GUID *riid, void **ppv);
    uint32_t (*AddRef)(IClassFactory *self);
    uint32_t (*Release)(IClassFactory *self);
    HRESULT (*CreateInstance)(IClassFactory *self, IUnknown *pUnkOuter, const GUID *riid, void **ppv);
    HRESULT (*LockServer)(IClassFactory *self, BOOL fLock);
} IClassFactoryVtbl;
struct IClassFactory { const IClassFactoryVtbl *lpVtbl; };

/* ---- Ole32.dll: class objects ---- */

typedef struct ClassObject {
    struct ClassObject *next;
    GUID clsid;
    IClassFactory *factory;
    DWORD cookie;
    int suspended;
} ClassObject;

static pthread_mutex_t g_classLock = PTHREAD_MUTEX_INITIALIZER;
static ClassObject *g_classes;
static DWORD g_nextCookie = 1;

HRESULT CoRegisterClassObject(const GUID *rclsid, IUnknown *pUnk, DWORD dwClsContext, DWORD flags, DWORD *lpdwRegister)
{
    IClassFactory *factory = NULL;
    ClassObject *co;
    HRESULT hr;
    (void)dwClsContext;
    if (rclsid == NULL || pUnk == NULL || lpdwRegister == NULL)
        return E_INVALIDARG;
    hr = pUnk->lpVtbl->QueryInterface(pUnk, &IID_IClassFactory, (void **)&factory);
    if (hr < 0)
        return hr;
    co = calloc(1, sizeof *co);
    if (co == NULL) {
        factory->lpVtbl->Release(factory);
        return E_OUTOFMEMORY;
    }
    co->clsid = *rclsid;
    co->factory = factory;
    co->suspended = (flags & REGCLS_SUSPENDED) != 0;
    pthread_mutex_lock(&g_classLock);
    co->cookie = g_nextCookie++;
    co->next = g_classes;
    g_classes = co;
    pthread_mutex_unlock(&g_classLock);
    *lpdwRegister = co->cookie;
    return S_OK;
}

HRESULT CoResumeClassObjects(void)
{
    ClassObject *co;
    pthread_mutex_lock(&g_classLock);
    for (co = g_classes; co != NULL; co = co->next)
        co->suspended = 0;
    pthread_mutex_unlock(&g_classLock);
    return S_OK;
}

HRESULT CoRevokeClassObject(DWORD dwRegister)
{
    ClassObject **link, *co = NULL;
    pthread_mutex_lock(&g_classLock);
    for (link = &g_classes; *link != NULL; link = &(*link)->next)
        if ((*link)->cookie == dwRegister) {
            co = *link;
            *link = co->next;
            break;
        }
    pthread_mutex_unlock(&g_classLock);
    if (co == NULL)
        return E_INVALIDARG;
    co->factory->lpVtbl->Release(co->factory);
    free(co);
    return S_OK;
}

HRESULT CoCreateInstance(const GUID *rclsid, IUnknown *pUnkOuter, DWORD dwClsContext, const GUID *riid, void **ppv)
{
    IClassFactory *factory = NULL;
    ClassObject *co;
    HRESULT hr;
    (void)dwClsContext;
    if (rclsid == NULL || riid == NULL || ppv == NULL)
        return E_INVALIDARG;
    *ppv = NULL;
    pthread_mutex_lock(&g_classLock);
    for (co = g_classes; co != NULL; co = co->next)
        if (!co->suspended && memcmp(&co->clsid, rclsid, sizeof(GUID)) == 0) {
            factory = co->factory;
            factory->lpVtbl->AddRef(factory);
            break;
        }
    pthread_mutex_unlock(&g_classLock);
    if (factory == NULL)
        return REGDB_E_CLASSNOTREG;
    hr = factory->lpVtbl->CreateInstance(factory, pUnkOuter, riid, ppv);
    factory->lpVtbl->Release(factory);
    return hr;
}

/* ---- Ole32.dll: message filter ----
   A message filter answers the calls that come in while its thread waits on a call into another
   apartment. Nothing here makes such calls, so the filter is taken without keeping a reference
   (under Mono, native code that moves a COM-callable wrapper's count through zero leaks a runtime
   handle, which aborts the unloading of its AppDomain), and no previous filter is handed back. */
HRESULT CoRegisterMessageFilter(IUnknown *lpMessageFilter, IUnknown **lplpMessageFilter)
{
    (void)lpMessageFilter;
    if (lplpMessageFilter != NULL)
        *lplpMessageFilter = NULL;
    return S_OK;
}

/* ---- Kernel32.dll ---- */

DWORD GetCurrentThreadId(void)
{
    return (DWORD)syscall(SYS_gettid);
}

/* ---- User32.dll: thread message queues ---- */

typedef struct { int32_t x, y; } POINT;
typedef struct {
    void *hwnd;
    uint32_t message;
    uintptr_t wParam;
    intptr_t lParam;
    uint32_t time;
    POINT pt;
} MSG;

typedef struct Message { struct Message *next; MSG msg; } Message;

typedef struct Queue {
    struct Queue *next;
    DWORD threadId;
    Message *head, *tail;
    pthread_cond_t posted;
} Queue;

static pthread_mutex_t g_queueLock = PTHREAD_MUTEX_INITIALIZER;
static Queue *g_queues;

/* The caller holds g_queueLock. */
static Queue *FindQueue(DWORD threadId)
{
    Queue *q;
    for (q = g_queues; q != NULL; q = q->next)
        if (q->threadId == threadId)
            return q;
    return NULL;
}

/* Waits for the next message of the calling thread, whose queue it makes on first use. Window and
   filter arguments are not used: there are no windows. 0 for WM_QUIT, else 1. */
BOOL GetMessage(MSG *lpMsg, void *hWnd, uint32_t wMsgFilterMin, uint32_t wMsgFilterMax)
{
    DWORD self = GetCurrentThreadId();
    Queue *q;
    Message *m;
    (void)hWnd; (void)wMsgFilterMin; (void)wMsgFilterMax;
    if (lpMsg == NULL)
        return -1;
    pthread_mutex_lock(&g_queueLock);
    q = FindQueue(self);
    if (q == NULL) {
        q = calloc(1, sizeof *q);
        if (q == NULL) {
            pthread_mutex_unlock(&g_queueLock);
            return -1;
        }
        q->threadId = self;
        pthread_cond_init(&q->posted, NULL);
        q->next = g_queues;
        g_queues = q;
    }
    while (q->head == NULL)
        pthread_cond_wait(&q->posted, &g_queueLock);
    m = q->head;
    q->head = m->next;
    if (q->head == NULL)
        q->tail = NULL;
    pthread_mutex_unlock(&g_queueLock);
    *lpMsg = m->msg;
    free(m);
    return lpMsg->message != WM_QUIT;
}

/* Fails, as on Windows, when the thread has no queue. */
BOOL PostThreadMessage(DWORD idThread, uint32_t Msg, uintptr_t wParam, intptr_t lParam)
{
    Message *m = calloc(1, sizeof *m);
    Queue *q;
    if (m == NULL)
        return 0;
    m->msg.message = Msg;
    m->msg.wParam = wParam;
    m->msg.lParam = lParam;
    pthread_mutex_lock(&g_queueLock);
    q = FindQueue(idThread);
    if (q == NULL) {
        pthread_mutex_unlock(&g_queueLock);
        free(m);
        return 0;
    }
    if (q->tail != NULL)
        q->tail->next = m;
    else
        q->head = m;
    q->tail = m;
    pthread_cond_signal(&q->posted);
    pthread_mutex_unlock(&g_queueLock);
    return 1;
}

/* Thread messages carry no keys to translate and no window to dispatch to. */
BOOL TranslateMessage(const MSG *lpMsg)
{
    (void)lpMsg;
    return 0;
}

intptr_t DispatchMessage(const MSG *lpMsg)
{
    (void)lpMsg;
    return 0;
}
