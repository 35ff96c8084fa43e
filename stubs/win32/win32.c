/* Stand-in, under Mono, of the two Windows calls Helper.InstallFont makes: gdi32's
   AddFontResource and user32's SendMessage. MediSecureProxy.dll.config maps both DLLs here.
   See README.md. */
#include <stdio.h>

/* 1 when the font file can be read, else 0. */
int AddFontResource(const char *fileName)
{
    FILE *file = fopen(fileName, "rb");
    if (file == NULL) return 0;
    fclose(file);
    return 1;
}

/* No window receives the message here. */
int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    return 0;
}
