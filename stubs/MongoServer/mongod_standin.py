#!/usr/bin/python3
"""Stand-in for the local MongoDB server (mongod) that 002_s4syno starts and supervises.

Started by the part itself as the executable named in its settings, with the arguments it gives
mongod: --smallfiles --dbpath DIR --port N --bind_ip 127.0.0.1 [--logpath FILE]. It speaks the
legacy wire protocol of the 1.x C# driver through Debian's python3-mockupdb and keeps the documents
in Debian's python3-mongomock (in memory, for the life of the process). It answers only the
commands the part's calls send: isMaster, buildinfo, ping, shutdown, count, insert, update,
delete, createIndexes, filemd5, getlasterror, plus queries (with $query/$orderby, fields, skip and
limit). Its start-up lines are mongod's: "waiting for connections on port N" once listening, or
"ERROR: listen(): bind() failed errno:10048 ..." when the port is taken, "ERROR: dbpath ..." when
the data folder is missing.
"""
import argparse
import hashlib
import os
import sys
import time

import mockupdb
import mongomock


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--smallfiles', action='store_true')
    parser.add_argument('--dbpath', required=True)
    parser.add_argument('--port', type=int, default=27017)
    parser.add_argument('--bind_ip', default='127.0.0.1')
    parser.add_argument('--logpath')
    args = parser.parse_args()
    log = open(args.logpath, 'a') if args.logpath else sys.stdout

    def say(text):
        log.write(time.strftime('%Y-%m-%dT%H:%M:%S') + ' [initandlisten] ' + text + '\n')
        log.flush()

    def fail(text, code):
        say(text)
        time.sleep(0.5)  # let the parent read the line before the exit is seen
        os._exit(code)

    if not os.path.isdir(args.dbpath):
        fail('ERROR: dbpath (%s) does not exist.' % args.dbpath, 100)

    storage = mongomock.MongoClient()
    server = mockupdb.MockupDB(port=args.port)
    server._address = (args.bind_ip, args.port)

    def collection(request, name=None):
        db, _, coll = request.namespace.partition('.')
        return storage[db][name if name is not None else coll]

    def command(request):
        doc = request.doc
        name = next(iter(doc))
        lname = name.lower()
        if lname == 'ismaster':
            return request.replies(ismaster=True, maxBsonObjectSize=16 * 1024 * 1024,
                                   maxMessageSizeBytes=48000000, maxWriteBatchSize=1000,
                                   minWireVersion=0, maxWireVersion=2)
        if lname == 'buildinfo':
            return request.replies(version='2.6.12', versionArray=[2, 6, 12, 0], bits=64, gitVersion='stand-in', sysInfo='stand-in',
                                   maxBsonObjectSize=16 * 1024 * 1024)
        if lname in ('ping', 'createindexes', 'getlasterror'):
            return request.replies()
        if lname == 'shutdown':
            say('dbexit: really exiting now')
            os._exit(0)
        if lname == 'filemd5':
            chunks = collection(request, (doc.get('root') or 'fs') + '.chunks')
            md5 = hashlib.md5()
            count = 0
            for chunk in chunks.find({'files_id': doc[name]}).sort('n', 1):
                md5.update(bytes(chunk['data']))
                count += 1
            return request.replies(md5=md5.hexdigest(), numChunks=count)
        coll = collection(request, doc[name])
        if lname == 'count':
            query = doc.get('query') or {}
            kwargs = {}
            if doc.get('skip'):
                kwargs['skip'] = int(doc['skip'])
            if doc.get('limit'):
                kwargs['limit'] = abs(int(doc['limit']))
            return request.replies(n=coll.count_documents(query, **kwargs))
        if lname == 'insert':
            errors = []
            for index, item in enumerate(doc['documents']):
                try:
                    coll.insert_one(item)
                except mongomock.DuplicateKeyError as error:
                    errors.append({'index': index, 'code': 11000, 'errmsg': 'E11000 duplicate key error: %s' % error})
                    if doc.get('ordered', True):
                        break
            reply = {'n': len(doc['documents']) - len(errors)}
            if errors:
                reply['writeErrors'] = errors
            return request.replies(reply)
        if lname == 'update':
            n = modified = 0
            for change in doc['updates']:
                update = change['u']
                if any(key.startswith('$') for key in update):
                    result = (coll.update_many if change.get('multi') else coll.update_one)(
                        change['q'], update, upsert=change.get('upsert', False))
                else:
                    result = coll.replace_one(change['q'], update, upsert=change.get('upsert', False))
                n += result.matched_count
                modified += result.modified_count
            return request.replies(n=n, nModified=modified)
        if lname == 'delete':
            n = 0
            for change in doc['deletes']:
                remove = coll.delete_one if change.get('limit') == 1 else coll.delete_many
                n += remove(change['q']).deleted_count
            return request.replies(n=n)
        return request.command_err(code=59, errmsg='no such cmd: %s' % name)

    def query(request):
        spec = request.doc
        wrapped = '$query' in spec
        filter_ = (spec['$query'] if wrapped else spec) or {}
        cursor = collection(request).find(filter_, request.fields or None)
        order = spec.get('$orderby') if wrapped else None
        if order:
            cursor = cursor.sort(list(order.items()))
        if request.num_to_skip:
            cursor = cursor.skip(request.num_to_skip)
        if request.num_to_return:
            cursor = cursor.limit(abs(request.num_to_return))
        return request.replies(list(cursor))

    def handle(request):
        try:
            return dispatch(request)
        except Exception as error:  # answered as a failed command, as mongod does
            say('ERROR: %r on %r' % (error, request))
            return request.command_err(code=8, errmsg=str(error)) if isinstance(request, mockupdb.Command) \
                else request.fail(str(error))

    def dispatch(request):
        if isinstance(request, mockupdb.Command):
            return command(request)
        if isinstance(request, mockupdb.OpQuery):
            return query(request)
        if isinstance(request, mockupdb.OpGetMore):
            return request.replies([])
        return True  # OP_KILL_CURSORS needs no answer

    server.autoresponds(handle)
    try:
        server.run()
    except OSError:
        fail('ERROR: listen(): bind() failed errno:10048 Only one usage of each socket address '
             '(protocol/network address/port) is normally permitted. for socket: %s:%d'
             % (args.bind_ip, args.port), 48)
    say('waiting for connections on port %d' % args.port)
    while True:
        time.sleep(3600)


if __name__ == '__main__':
    main()
