/*
 * Stand-in for MLDao.dll, the host's native method-file library: a method manager that holds
 * the ordered records of a quantify method file, and the records themselves. Only the entry
 * points that QuantifyClassLibrary calls are here; QuantifyClassLibrary.dll.config maps the
 * decorated names onto them. The method file is this replacement's own plain text: a line
 * "[Compound]" starts each record, followed by one "Key=Value" line for each field (see the
 * fields table below and the README).
 */
#define _GNU_SOURCE
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_TARGETS 5
#define MAX_ISTDS 6

typedef struct {
	char *name, *cas, *type, *quanTrace, *targetTrace[MAX_TARGETS], *calCompound, *massIntData;
	float predRT, predRRT, massWindowPPM, massWindowABS;
	double quanRatio, targetRatio[MAX_TARGETS];
	int rrtRef, istd[MAX_ISTDS], useTrace, rref, massWindowAbs, locateBy, rawFunction;
} Record;

typedef struct {
	Record **records;
	int size, capacity;
	FILE *file;
} Manager;

enum { STR, FLT, DBL, INT };

typedef struct {
	const char *key;
	int type;
	size_t offset;
} Field;

#define F(key, type, member) { key, type, offsetof(Record, member) }
static const Field fields[] = {
	F("Name", STR, name), F("CAS", STR, cas), F("CompoundType", STR, type),
	F("PredRT", FLT, predRT), F("PredRRT", FLT, predRRT), F("RRTRef", INT, rrtRef),
	F("IStd0", INT, istd[0]), F("IStd1", INT, istd[1]), F("IStd2", INT, istd[2]),
	F("IStd3", INT, istd[3]), F("IStd4", INT, istd[4]), F("IStd5", INT, istd[5]),
	F("QuanTrace", STR, quanTrace), F("QuanTraceRatio", DBL, quanRatio),
	F("TargetTrace0", STR, targetTrace[0]), F("TargetRatio0", DBL, targetRatio[0]),
	F("TargetTrace1", STR, targetTrace[1]), F("TargetRatio1", DBL, targetRatio[1]),
	F("TargetTrace2", STR, targetTrace[2]), F("TargetRatio2", DBL, targetRatio[2]),
	F("TargetTrace3", STR, targetTrace[3]), F("TargetRatio3", DBL, targetRatio[3]),
	F("TargetTrace4", STR, targetTrace[4]), F("TargetRatio4", DBL, targetRatio[4]),
	F("UseTrace", INT, useTrace), F("CalRef", INT, rref), F("CalCompound", STR, calCompound),
	F("MassIntData", STR, massIntData), F("MassWindowAbs", INT, massWindowAbs),
	F("MassWindowPPM", FLT, massWindowPPM), F("MassWindowABS", FLT, massWindowABS),
	F("LocateBy", INT, locateBy), F("RawAcquisitionFunction", INT, rawFunction),
};
#define NFIELDS (sizeof(fields) / sizeof(fields[0]))
#define AT(r, f, T) ((T *)((char *)(r) + (f)->offset))

static void set_string(char **dest, const char *value)
{
	free(*dest);
	*dest = strdup(value ? value : "");
}

Record *CMethodRecord_CreateRecord(const Record *templ)
{
	Record *r = calloc(1, sizeof(Record));
	if (templ)
		*r = *templ;
	/* The copy owns strings of its own. */
	for (size_t i = 0; i < NFIELDS; i++)
		if (fields[i].type == STR)
			*AT(r, &fields[i], char *) = strdup(templ ? *AT(templ, &fields[i], char *) : "");
	return r;
}

static void release_record(Record *r)
{
	for (size_t i = 0; i < NFIELDS; i++)
		if (fields[i].type == STR)
			free(*AT(r, &fields[i], char *));
	free(r);
}

/* ---- CRecordManager / CMethodManager ---- */

Manager *CMethodManager_CreateInstance(void)
{
	return calloc(1, sizeof(Manager));
}

void CRecordManager_Close(Manager *m)
{
	for (int i = 0; i < m->size; i++)
		release_record(m->records[i]);
	m->size = 0;
}

int CMethodManager_CloseFile(Manager *m)
{
	int ok = 1;
	if (m->file)
		ok = fclose(m->file) == 0;
	m->file = NULL;
	return ok;
}

void CMethodManager_ReleaseInstance(Manager *m)
{
	if (!m)
		return;
	CMethodManager_CloseFile(m);
	CRecordManager_Close(m);
	free(m->records);
	free(m);
}

int CRecordManager_GetSize(const Manager *m)
{
	return m->size;
}

Record *CRecordManager_GetAt(const Manager *m, const int *index)
{
	return (*index >= 0 && *index < m->size) ? m->records[*index] : NULL;
}

void CRecordManager_AddEntry(Manager *m, Record *r)
{
	if (m->size == m->capacity) {
		m->capacity = m->capacity ? 2 * m->capacity : 16;
		m->records = realloc(m->records, m->capacity * sizeof(Record *));
	}
	m->records[m->size++] = r;
}

int CMethodManager_New(Manager *m)
{
	CRecordManager_Close(m);
	return 1;
}

static void read_value(Record *r, const char *key, const char *value)
{
	for (size_t i = 0; i < NFIELDS; i++) {
		const Field *f = &fields[i];
		if (strcmp(f->key, key) != 0)
			continue;
		switch (f->type) {
		case STR: set_string(AT(r, f, char *), value); break;
		case FLT: *AT(r, f, float) = strtof(value, NULL); break;
		case DBL: *AT(r, f, double) = strtod(value, NULL); break;
		default: *AT(r, f, int) = (int)strtol(value, NULL, 10); break;
		}
		return;
	}
}

int CRecordManager_Open(Manager *m, const char *file, unsigned int flags)
{
	(void)flags;
	FILE *in = fopen(file, "r");
	if (!in)
		return 0;
	CRecordManager_Close(m);
	char *line = NULL;
	size_t cap = 0;
	Record *current = NULL;
	while (getline(&line, &cap, in) != -1) {
		line[strcspn(line, "\r\n")] = '\0';
		char *eq = strchr(line, '=');
		if (strcmp(line, "[Compound]") == 0) {
			current = CMethodRecord_CreateRecord(NULL);
			CRecordManager_AddEntry(m, current);
		} else if (current && eq) {
			*eq = '\0';
			read_value(current, line, eq + 1);
		}
	}
	free(line);
	fclose(in);
	return 1;
}

int CMethodManager_OpenFile(Manager *m, const char *file, unsigned int flags)
{
	(void)flags;
	CMethodManager_CloseFile(m);
	m->file = fopen(file, "w");
	return m->file != NULL;
}

int CMethodManager_WriteFile(Manager *m)
{
	if (!m->file)
		return 0;
	for (int i = 0; i < m->size; i++) {
		Record *r = m->records[i];
		fputs("[Compound]\n", m->file);
		for (size_t j = 0; j < NFIELDS; j++) {
			const Field *f = &fields[j];
			fprintf(m->file, "%s=", f->key);
			switch (f->type) {
			case STR: fputs(*AT(r, f, char *), m->file); break;
			case FLT: fprintf(m->file, "%.9g", *AT(r, f, float)); break;
			case DBL: fprintf(m->file, "%.17g", *AT(r, f, double)); break;
			default: fprintf(m->file, "%d", *AT(r, f, int)); break;
			}
			fputc('\n', m->file);
		}
	}
	return fflush(m->file) == 0 && !ferror(m->file);
}

/* ---- CMethodRecord getters and setters ---- */

#define STRING_FIELD(getter, setter, member) \
	const char *CMethodRecord_##getter(const Record *r) { return r->member; } \
	void CMethodRecord_##setter(Record *r, const char *value) { set_string(&r->member, value); }
#define VALUE_FIELD(T, getter, setter, member) \
	T CMethodRecord_##getter(const Record *r) { return r->member; } \
	void CMethodRecord_##setter(Record *r, const T *value) { r->member = *value; }

STRING_FIELD(GetNameLPCTSTR, SetName, name)
STRING_FIELD(GetCasLPCTSTR, SetCas, cas)
STRING_FIELD(GetCompoundTypeLPCTSTR, SetCompoundType, type)
STRING_FIELD(GetQuanTraceLPCTSTR, SetQuanTrace, quanTrace)
STRING_FIELD(GetCalCompoundLPCTSTR, SetCalCompound, calCompound)
STRING_FIELD(GetMassIntData, SetMassIntData, massIntData)
VALUE_FIELD(float, GetPredRT, SetPredRT, predRT)
VALUE_FIELD(float, GetPredRRT, SetPredRRT, predRRT)
VALUE_FIELD(int, GetRRTRef, SetRRTRef, rrtRef)
VALUE_FIELD(int, GetRRef, SetRRef, rref)
VALUE_FIELD(int, GetChroMassWindowAbs, SetChroMassWindowAbs, massWindowAbs)
VALUE_FIELD(float, GetChroMassWindowPPM, SetChroMassWindowPPM, massWindowPPM)
VALUE_FIELD(float, GetChroMassWindowABS, SetChroMassWindowABS, massWindowABS)
VALUE_FIELD(int, GetLocateBy, SetLocateBy, locateBy)
VALUE_FIELD(int, GetRawAcquisitionFunction, SetRawAcquisitionFunction, rawFunction)

double CMethodRecord_GetQuanTraceRatio(const Record *r)
{
	return r->quanRatio;
}

void CMethodRecord_SetQuanTraceRatio(Record *r, double ratio)
{
	r->quanRatio = ratio;
}

int CMethodRecord_GetIStd(const Record *r, const int *index)
{
	return (*index >= 0 && *index < MAX_ISTDS) ? r->istd[*index] : 0;
}

void CMethodRecord_SetIStd(Record *r, const int *index, const int *istd)
{
	if (*index >= 0 && *index < MAX_ISTDS)
		r->istd[*index] = *istd;
}

const char *CMethodRecord_GetTargetTraceLPCTSTR(const Record *r, const int *index)
{
	return (*index >= 0 && *index < MAX_TARGETS) ? r->targetTrace[*index] : NULL;
}

void CMethodRecord_SetTargetTrace(Record *r, const int *index, const char *trace)
{
	if (*index >= 0 && *index < MAX_TARGETS)
		set_string(&r->targetTrace[*index], trace);
}

double CMethodRecord_GetTargetRatio(const Record *r, const int *index)
{
	return (*index >= 0 && *index < MAX_TARGETS) ? r->targetRatio[*index] : 0.0;
}

void CMethodRecord_SetTargetRatio(Record *r, const int *index, const double *ratio)
{
	if (*index >= 0 && *index < MAX_TARGETS)
		r->targetRatio[*index] = *ratio;
}

/* The argument is the trace's bit: 1 for the quan trace, 2, 4, 8, 16 for targets 0 to 3. */
int CMethodRecord_GetUseTrace(const Record *r, const int *bit)
{
	return (r->useTrace & *bit) != 0;
}

void CMethodRecord_SetUseTrace(Record *r, const int *bit, const int *use)
{
	r->useTrace = *use ? (r->useTrace | *bit) : (r->useTrace & ~*bit);
}
