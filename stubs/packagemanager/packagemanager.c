/*
 * Stand-in for packagemanager.dll, the vendor's native package library, built as
 * libpackagemanager.so beside the workspace. The licence entry points always refuse. The package
 * entry points write a working package file with this layout:
 *   "PLPK", then records: tag (1 byte: 'C' configuration text, 'I' item, 'R' resource),
 *   index (int32), name length (int32) and name (UTF-8), data length (int64) and data.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static char *to_utf8(const uint16_t *text)
{
    size_t length = 0, i, o = 0;
    char *out;
    if (text == NULL)
        return strdup("");
    while (text[length])
        length++;
    out = malloc(length * 3 + 1);
    for (i = 0; i < length; i++) {
        uint16_t c = text[i];
        if (c < 0x80) {
            out[o++] = (char)c;
        } else if (c < 0x800) {
            out[o++] = (char)(0xC0 | (c >> 6));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[o++] = (char)(0xE0 | (c >> 12));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = 0;
    return out;
}

static int append_record(const char *package, char tag, int32_t index, const char *name, const void *data, int64_t length)
{
    FILE *file = fopen(package, "ab");
    int32_t name_length = (int32_t)strlen(name);
    if (file == NULL)
        return 0;
    fwrite(&tag, 1, 1, file);
    fwrite(&index, sizeof index, 1, file);
    fwrite(&name_length, sizeof name_length, 1, file);
    fwrite(name, 1, (size_t)name_length, file);
    fwrite(&length, sizeof length, 1, file);
    if (length > 0)
        fwrite(data, 1, (size_t)length, file);
    fclose(file);
    return 1;
}

static int append_file(const char *package, char tag, int32_t index, const char *path)
{
    FILE *source = fopen(path, "rb");
    char *data;
    long length;
    int result;
    const char *name = strrchr(path, '/');
    if (source == NULL)
        return 0;
    fseek(source, 0, SEEK_END);
    length = ftell(source);
    fseek(source, 0, SEEK_SET);
    data = malloc(length > 0 ? (size_t)length : 1);
    length = (long)fread(data, 1, (size_t)length, source);
    fclose(source);
    result = append_record(package, tag, index, name ? name + 1 : path, data, length);
    free(data);
    return result;
}

/* Licence entry points: no licence is held or granted here. */
int InitializeApp(void *handle, const unsigned char *data, int length)
{
    (void)handle; (void)data; (void)length;
    return 0;
}

int GetInitializationInfo(char *file_name, char *item_name)
{
    if (file_name) file_name[0] = 0;
    if (item_name) item_name[0] = 0;
    return 0;
}

int GetData(const unsigned char *input, unsigned char *output, int decode, int input_length, int *output_length, int output_capacity)
{
    (void)input; (void)output; (void)decode; (void)input_length; (void)output_capacity;
    if (output_length) *output_length = 0;
    return 0;
}

/* Creates the working package file and writes its path (UTF-16) into the buffer. */
int BeginUpdate2(uint16_t *path_buffer)
{
    char path[4096];
    const char *folder = getenv("TMPDIR");
    int descriptor;
    size_t i;
    snprintf(path, sizeof path, "%s/peltalin-XXXXXX.pkg", folder && *folder ? folder : "/tmp");
    descriptor = mkstemps(path, 4);
    if (descriptor < 0)
        return 0;
    if (write(descriptor, "PLPK", 4) != 4) {
        close(descriptor);
        return 0;
    }
    close(descriptor);
    for (i = 0; path[i] && i < 999; i++)
        path_buffer[i] = (unsigned char)path[i];
    path_buffer[i] = 0;
    return 1;
}

/* Stores the configuration text of the package. */
void *UpdateSectionInfo2(const uint16_t *package, const uint16_t *text)
{
    char *package8 = to_utf8(package), *text8 = to_utf8(text);
    int result = append_record(package8, 'C', 0, "configuration", text8, (int64_t)strlen(text8));
    free(package8);
    free(text8);
    return (void *)(intptr_t)result;
}

/* Stores a file as item number index; nothing is left to copy afterwards. */
int UpdateItem2(const uint16_t *package, const uint16_t *source, int index, int platform, int64_t *left)
{
    char *package8 = to_utf8(package), *source8 = to_utf8(source);
    int result = append_file(package8, 'I', index, source8);
    (void)platform;
    free(package8);
    free(source8);
    if (left) *left = 0;
    return result;
}

/* Adds the configuration file and the EULA text as resources of the package. */
void *UpdatePackageResource(const uint16_t *configuration, int language, int platform, const uint16_t *eula)
{
    char *configuration8 = to_utf8(configuration), *eula8 = to_utf8(eula);
    int result = append_file(configuration8, 'R', language, eula8);
    (void)platform;
    free(configuration8);
    free(eula8);
    return (void *)(intptr_t)result;
}

int EndUpdate(void *context)
{
    (void)context;
    return 1;
}

/* Copies the working package to the save path, with the icon as a resource. */
int EndUpdate3(const uint16_t *save_path, const uint16_t *package, const uint16_t *icon)
{
    char *save8 = to_utf8(save_path), *package8 = to_utf8(package), *icon8 = to_utf8(icon);
    char buffer[65536];
    size_t read;
    int result = 0;
    FILE *from, *to;
    if (*icon8)
        append_file(package8, 'R', 0, icon8);
    from = fopen(package8, "rb");
    to = fopen(save8, "wb");
    if (from && to) {
        while ((read = fread(buffer, 1, sizeof buffer, from)) > 0)
            fwrite(buffer, 1, read, to);
        result = 1;
    }
    if (from) fclose(from);
    if (to) fclose(to);
    free(save8);
    free(package8);
    free(icon8);
    return result;
}
