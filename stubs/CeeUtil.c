/*
 * Stand-in for CeeUtil.dll, the native helper that LaunchManager calls (Windows' BITS on-connect
 * jobs and Task Scheduler jobs). It launches nothing: each job is one file, named by its job name,
 * in $CEEUTIL_JOBS/bits or $CEEUTIL_JOBS/scheduler (CEEUTIL_JOBS defaults to $HOME/CeeUtilJobs).
 * The file holds what would run: the exe, the job name and the params, then the url and local
 * file (BITS) or the date and time (scheduler).
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef int BOOL;
#define TRUE 1
#define FALSE 0

static void job_path(char *path, size_t size, const char *kind, const char *job_name, int create)
{
    const char *root = getenv("CEEUTIL_JOBS");
    char dir[2048];

    if (root == NULL || *root == '\0')
        snprintf(dir, sizeof dir, "%s/CeeUtilJobs", getenv("HOME") ? getenv("HOME") : ".");
    else
        snprintf(dir, sizeof dir, "%s", root);
    if (create)
        mkdir(dir, 0755);
    snprintf(path, size, "%s/%s", dir, kind);
    if (create)
        mkdir(path, 0755);
    snprintf(path, size, "%s/%s/%s", dir, kind, job_name);
}

static BOOL write_job(const char *kind, const char *job_name, const char *exe, const char *params, const char *when)
{
    char path[4096];
    FILE *f;

    job_path(path, sizeof path, kind, job_name, 1);
    if ((f = fopen(path, "w")) == NULL)
        return FALSE;
    fprintf(f, "%s %s", exe, job_name);
    if (params != NULL && *params != '\0')
        fprintf(f, " %s", params);
    fprintf(f, "\n%s\n", when);
    return fclose(f) == 0;
}

static BOOL job_exists(const char *kind, const char *job_name)
{
    char path[4096];
    struct stat st;

    job_path(path, sizeof path, kind, job_name, 0);
    return stat(path, &st) == 0;
}

static BOOL remove_job(const char *kind, const char *job_name)
{
    char path[4096];

    job_path(path, sizeof path, kind, job_name, 0);
    return remove(path) == 0;
}

BOOL _startBitsJob(const char *url, const char *remote_file, const char *exe, const char *job_name, const char *params)
{
    char when[8192];

    snprintf(when, sizeof when, "%s %s", url, remote_file);
    return write_job("bits", job_name, exe, params, when);
}

BOOL _startSchedulerJob(const char *exe, const char *job_name, const char *params, int year, int month, int day, int hour, int minute)
{
    char when[64];

    snprintf(when, sizeof when, "%04d-%02d-%02d %02d:%02d", year, month, day, hour, minute);
    return write_job("scheduler", job_name, exe, params, when);
}

BOOL _cleanBitsJob(const char *job_name, char *description, int *error_code)
{
    if (remove_job("bits", job_name))
        return TRUE;
    *error_code = errno;
    /* The caller's StringBuilder holds 256 characters. */
    snprintf(description, 256, "No BITS job %s: %s", job_name, strerror(errno));
    return FALSE;
}

BOOL _cleanSchedulerJob(const char *job_name)
{
    return remove_job("scheduler", job_name);
}

BOOL _isBitsJobRun(const char *job_name)
{
    return job_exists("bits", job_name);
}

BOOL _isSchedulerJobRun(const char *job_name)
{
    return job_exists("scheduler", job_name);
}
