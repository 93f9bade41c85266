/*
 * Stand-in for the camera device SDK under its older name, libKJuni-pc-wrapper, which can't be
 * had: the same stand-in as valderen_wrapper.c with the KJuni_ entry point names, and
 * KJuni_create_SDCard without the decode argument (as TalraLio.Shared.KJuniSDCard calls it).
 *
 * Built by Directory.Build.targets as libkjuni_wrapper.so, mapped for Mono by TalraLio.dll.config.
 */
#define KJUNI 1
#include "valderen_wrapper.c"
