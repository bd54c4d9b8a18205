/*
 * Stand-in for the ODMS executables (ODMSDM.exe, ODMSTM.exe, ODMSExp.exe) and for an installed
 * patch's PatchInstaller.exe; install-product.sh builds it under those names. It is a native
 * program, so that under Mono its process name is its file name. It does nothing and stays
 * running until it is ended.
 */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
